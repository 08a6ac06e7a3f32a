/*
 * Runs each job of the courseware tab against the live server: it composes the tab through MEF and
 * drives the shared singletons QualityCoursewareVM and LibraryCoursewareDetailVM, reading their
 * state back after each step. Nearly every test begins with ShowFresh, which wipes the saved
 * filter and the picker so one test's choices don't leak into the next. Every action that can
 * start a request goes through UiThread.Run, which returns only after posted callbacks and pending
 * requests are done, so the asserts after it see the finished state. Tips and other messenger
 * events are counted through MessengerHelper registrations.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using DalviTraModel.Homepage;
using DalviTraTools;
using Xunit;

namespace DalviTra.Tests
{
    /// <summary>
    /// Each job of the tab, through the program's own view models, against the stand-in server.
    /// </summary>
    public class JobTests : IClassFixture<ServerFixture>
    {
        // Composed as the main window composes it.
        private readonly IHomeTabItem tab = new CompositionContainer(new TypeCatalog(typeof(HomeTabCoursewareLibrary)))
            .GetExportedValue<IHomeTabItem>("IHomeTabItem");
        /// <summary>
        /// Holds the text of each tip message sent while this instance lives; xUnit builds a new
        /// instance per test, so counts such as Assert.Single cover one test only.
        /// </summary>
        private readonly List<string> tips = new List<string>();

        /// <summary>
        /// Both properties read the singleton on each use, so a test always sees the instance the
        /// program is using at that moment.
        /// </summary>
        private static QualityCoursewareVM List => QualityCoursewareVM.Instance;
        private static LibraryCoursewareDetailVM Detail => LibraryCoursewareDetailVM.Instance;

        public JobTests()
        {
            // Registered with this instance as receiver, so the handler adds to this test's own
            // list.
            MessengerHelper.Register(this, TipManager.TipsMsgId, msg => tips.Add((string)msg.data));
        }

        /// <summary>
        /// A new session of the tab: nothing saved, no picker or list, the menu rebuilt; then the tab shows.
        /// </summary>
        private void ShowFresh()
        {
            // Clears the saved filter so the picker cannot restore the previous test's choices
            // instead of the user's defaults.
            ConfigParam.Set<TagsInfo>("FilterCourseLibPicker", null);
            // Makes the picker ask the server for its tags again rather than reuse what an earlier
            // test loaded.
            CoursewareFilterPicker.Instance.IsNeedFirstRequest = true;
            List.FilterPicker = null;
            List.Model = null;
            // Clearing and showing in one Run lets every request the show starts finish before
            // ShowFresh returns.
            UiThread.Run(() =>
            {
                ((IHomeTabItemNeedClear)tab).HomeDataClear();
                tab.RefreshShow();
            });
        }

        /// <summary>
        /// Throws NullReferenceException when Model or its catalog_list is null, so call it only
        /// after a list has loaded.
        /// </summary>
        private static string[] CatalogNames()
        {
            return List.Model.catalog_list.Select(c => c.name).ToArray();
        }

        /// <summary>
        /// Follows the tab through show, reshow, hide and reshow, checking which of the list and
        /// the detail page is visible after each step.
        /// </summary>
        [Fact]
        public void TabShowsTheListHidesAllAndBringsBackTheLastPage()
        {
            int collapsed = 0;
            // Counts collapse events so the test can tell whether hiding the tab raises exactly
            // one.
            MessengerHelper.Register(this, CommonEvents.OnViewContainerCollapsed, msg => collapsed++);
            ShowFresh();
            Assert.True(List.IfShow);
            Assert.NotEmpty(List.Model.catalog_list);

            // Shown again with no edition chosen and no catalogs: the saved filter is restored and loads.
            UiThread.Run(() =>
            {
                List.FilterPicker.EditionSelected = null;
                List.Model.catalog_list.Clear();
                tab.RefreshShow();
            });
            Assert.NotEmpty(List.Model.catalog_list);
            // A list that came without its catalog tree is shown again as it is.
            List.Model.catalog_list = null;
            // With catalog_list null, the test expects RefreshShow to leave it null rather than
            // reload it.
            UiThread.Run(tab.RefreshShow);
            Assert.Null(List.Model.catalog_list);

            UiThread.Run(() =>
            {
                // Opens the detail page for courseware 1001, so the later hide and reshow start
                // from the detail page, not the list.
                Detail.RefreshData(1001);
                Detail.Show();
            });
            // Takes the count just before the hide, so events raised by the earlier steps don't
            // affect the check below.
            int before = collapsed;
            UiThread.Run(tab.RefreshHide);
            Assert.False(List.IfShow || Detail.IfShow);
            Assert.Equal(before + 1, collapsed);

            // The reshow is expected to bring back the detail page that was open when the tab was
            // hidden.
            UiThread.Run(tab.RefreshShow);
            Assert.True(Detail.IfShow);
            Assert.False(List.IfShow);

            // After HomeDataClear the tab forgets the detail page and shows the list again.
            UiThread.Run(() =>
            {
                ((IHomeTabItemNeedClear)tab).HomeDataClear();
                tab.RefreshShow();
            });
            Assert.True(List.IfShow);
            Assert.False(Detail.IfShow);
        }

        /// <summary>
        /// The first load is expected to pick the subject and volume from the signed-in user's
        /// profile and to page courseware six at a time.
        /// </summary>
        [Fact]
        public void FirstLoadPicksTheUsersSubjectAndTermAndLoadsSixAPage()
        {
            int scrolledToTop = 0;
            // Counts scroll-to-top requests; a single first load should raise exactly one.
            MessengerHelper.Register(this, QualityCoursewareEvents.ListScrollTOP, msg => scrolledToTop++);
            ShowFresh();

            CoursewareFilterPicker picker = List.FilterPicker;
            Assert.Equal("英语", picker.SubjectsSelected.name);
            Assert.Equal("下册", picker.VolumesSelected.name);
            Assert.Equal(new[] { "Unit 1 Hello", "Unit 2 Colours", "Unit 3 Animals" }, CatalogNames());
            // Three catalogs came back with 6, 6 and 2 items; a full page of six keeps the more
            // button visible (true, true), while the two-item page shows there is no next page
            // (false).
            Assert.Equal(new[] { 6, 6, 2 }, List.Model.catalog_courseware_list.Select(n => n.child_list.Count));
            Assert.Equal(new[] { true, true, false }, List.Model.catalog_courseware_list.Select(n => n.Visible));
            Assert.Equal("小学英语", List.PeriodAndSubject);
            Assert.Equal("人教版 | 一年级下册", List.EditionVolum);
            Assert.Equal("英语 一年级下册", picker.ShowText);
            Assert.Equal(1, scrolledToTop);
        }

        [Fact]
        public void ChangingTheSubjectReloadsEditionsAndListAndSavesTheChoice()
        {
            ShowFresh();
            CoursewareFilterPicker picker = List.FilterPicker;

            // Setting the subject alone is expected to reload editions, choose the first one and
            // reload the list.
            UiThread.Run(() => picker.SubjectsSelected = picker.Subjects.First(s => s.name == "语文"));

            Assert.Equal("通用版本", picker.EditionSelected.name);
            Assert.Equal(new[] { "第一单元 识字" }, CatalogNames());
            Assert.Equal("通用版本 | 一年级下册", List.EditionVolum);
            TagsInfo saved = ConfigParam.Get<TagsInfo>("FilterCourseLibPicker");
            // The saved filter stores the subject as its index in Subjects, not as a name.
            Assert.Equal(picker.Subjects.IndexOf(picker.SubjectsSelected), saved.subjectIndex);
            Assert.Equal("通用版本", saved.edition_list.Single().name);

            // Two editions chosen while the first one's list loads: the list follows the last choice.
            UiThread.Run(() => picker.SubjectsSelected = picker.Subjects.First(s => s.name == "英语"));
            // Both edition changes happen in one Run, before any response is handled, so the list
            // must end on Editions[0] even if the reply for Editions[1] arrives later.
            UiThread.Run(() =>
            {
                picker.EditionSelected = picker.Editions[1];
                picker.EditionSelected = picker.Editions[0];
            });
            Assert.Equal(new[] { "Unit 1 Hello", "Unit 2 Colours", "Unit 3 Animals" }, CatalogNames());
        }

        /// <summary>
        /// Changes period, grade and volume one Run at a time, then checks that the reload message
        /// rebuilds the picker from the saved filter.
        /// </summary>
        [Fact]
        public void LoadQualityCoursewareInfoRestoresTheSavedFilter()
        {
            ShowFresh();
            CoursewareFilterPicker picker = List.FilterPicker;
            UiThread.Run(() => picker.PeriodSelected = picker.Periods.First(p => p.name == "初中"));
            UiThread.Run(() => picker.GradesSelected = picker.Grades.First(g => g.name == "八年级"));
            UiThread.Run(() => picker.VolumesSelected = picker.Volumes.First(v => v.name == "上册"));

            // The message is expected to build a new picker, hence the NotSame check on the next
            // line.
            UiThread.Run(() => MessengerHelper.Send(WindowMessageType.LoadQualityCoursewareInfo));

            CoursewareFilterPicker restored = List.FilterPicker;
            Assert.NotSame(picker, restored);
            Assert.Equal(new[] { "初中", "八年级", "英语", "上册" },
                new[] { restored.PeriodSelected.name, restored.GradesSelected.name, restored.SubjectsSelected.name, restored.VolumesSelected.name });
            Assert.Equal(new[] { "Unit 1 Numbers" }, CatalogNames());

            // A saved period outside the list falls back to the first one.
            TagsInfo saved = ConfigParam.Get<TagsInfo>("FilterCourseLibPicker");
            // -1 is out of range for the period list, so the restore is expected to use the first
            // period.
            saved.periodIndex = -1;
            ConfigParam.Set("FilterCourseLibPicker", saved);
            UiThread.Run(() => MessengerHelper.Send(WindowMessageType.LoadQualityCoursewareInfo));
            Assert.Equal("小学", List.FilterPicker.PeriodSelected.name);
        }

        /// <summary>
        /// One more-data call on a catalog whose first page was full.
        /// </summary>
        [Fact]
        public void MoreDataAppendsTheNextPageAndHidesTheButtonAtTheEnd()
        {
            ShowFresh();
            CoursewareDetailNode node = List.Model.catalog_courseware_list.First(n => n.name == "Unit 1 Hello");

            UiThread.Run(() => List.MoreDataCommand.Execute(node));

            // Page 0 held ids up to 1006; page 1 adds 1007 and 1008, giving eight items, and since
            // two is fewer than six the button hides and PageIndex becomes 1.
            Assert.Equal(new[] { 1007, 1008 }, node.child_list.Skip(6).Select(c => c.courseware_id));
            Assert.False(node.Visible);
            Assert.Equal(1, node.PageIndex);
        }

        /// <summary>
        /// The message names catalog 102 and the item's id; only that item's download_num is
        /// expected to go up by one.
        /// </summary>
        [Fact]
        public void DownloadSubmittedRaisesThatCoursewaresCount()
        {
            ShowFresh();
            CoursewareModel item = List.Model.catalog_courseware_list[1].child_list[2];
            int before = item.download_num;

            UiThread.Run(() => MessengerHelper.Send(HomeEvents.DownLoadSubmitSuccess,
                new QualityCoursewareInfoModel { catalog_id = 102, courseware_id = item.courseware_id }));

            Assert.Equal(before + 1, item.download_num);
        }

        /// <summary>
        /// Opening an item hides the list, and the preview URL it builds points at the configured
        /// server.
        /// </summary>
        [Fact]
        public async Task OpeningACoursewareShowsItsPreviewAndBackReturnsToTheList()
        {
            ShowFresh();
            CoursewareModel item = List.Model.catalog_courseware_list[0].child_list[2];

            UiThread.Run(() =>
            {
                Detail.RefreshData(item.courseware_id);
                Detail.Show();
            });

            Assert.False(List.IfShow);
            Assert.True(Detail.IfShow);
            // Fetching the URL proves it serves this courseware: the page must hold its name as an
            // h1.
            string url = QualityCourseDetailWebPreviewVM.Instance.Url;
            Assert.StartsWith(ConfigParam.Get<string>("ServerUrl"), url);
            using (var client = new HttpClient())
            {
                Assert.Contains("<h1>" + item.name + "</h1>", await client.GetStringAsync(url));
            }

            // The back command is expected to hide the detail page and show the list again.
            UiThread.Run(() => List.ParentMenu.BackCommand.Execute(null));
            Assert.True(List.IfShow);
            Assert.False(Detail.IfShow);
        }

        /// <summary>
        /// Each request that can fail is made to fail, and the test checks that the list keeps its
        /// state and raises one tip.
        /// </summary>
        [Fact]
        public void FailuresKeepTheListUsable()
        {
            ShowFresh();
            CoursewareFilterPicker picker = List.FilterPicker;
            CoursewareDetailNode node = List.Model.catalog_courseware_list[0];
            string serverUrl = ConfigParam.Get<string>("ServerUrl");
            try
            {
                // Points the client at a port nobody listens on, so each request fails at connect
                // time.
                ConfigParam.Set("ServerUrl", ServerFixture.UnusedUrl());

                // More courseware fails: the button comes back, the page stays, a tip shows.
                UiThread.Run(() => List.MoreDataCommand.Execute(node));
                Assert.True(node.Visible);
                Assert.Equal(0, node.PageIndex);
                Assert.Equal(6, node.child_list.Count);
                // Only the failed more-data request should have produced a tip so far.
                Assert.Single(tips);

                // The subject changes while the server is gone: the editions are cleared and the list is told.
                var changes = new List<string>();
                // Hooked before the change so the notification raised on the failed edition load
                // is captured.
                picker.ParameterChanged += changes.Add;
                UiThread.Run(() => picker.SubjectsSelected = picker.Subjects[1]);
                Assert.Null(picker.Editions);
                Assert.Null(picker.EditionSelected);
                Assert.Contains("SubjectsIndexChange", changes);
                Assert.StartsWith("暂无版本", List.EditionVolum);
            }
            finally
            {
                // Restored in finally so the following steps and later tests reach the real server
                // even when an assert throws.
                ConfigParam.Set("ServerUrl", serverUrl);
            }

            // The server refuses a grade it does not know: no editions, a tip.
            UiThread.Run(() => picker.SubjectsSelected = picker.Subjects[0]);
            Assert.NotNull(picker.Editions);
            // Grade 99 is unknown to the server, which answers with no editions, so the picker
            // clears them and shows the tip.
            UiThread.Run(() => picker.GradesSelected = new TagItem { id = 99, name = "未知年级" });
            Assert.Null(picker.Editions);
            Assert.Equal("此分类无教材版本,请尝试其他分类", tips.Last());

            // Same reset as ShowFresh, so the next reload must fetch the tags again.
            ConfigParam.Set<TagsInfo>("FilterCourseLibPicker", null);
            CoursewareFilterPicker.Instance.IsNeedFirstRequest = true;
            try
            {
                // The list reloads and the server goes away once the tags are in: no editions, no list.
                UiThread.Run(() =>
                {
                    // The URL changes inside the same Run after the send but before any posted
                    // callback runs, so the first request reaches the server and the ones made
                    // after the tags arrive fail.
                    MessengerHelper.Send(WindowMessageType.LoadQualityCoursewareInfo);
                    ConfigParam.Set("ServerUrl", ServerFixture.UnusedUrl());
                });
                Assert.Null(List.Model);
                Assert.Null(List.FilterPicker.Editions);

                // The tab opens while the server is gone: no picker, the labels say so.
                ShowFresh();
                Assert.Null(List.FilterPicker);
                // With no picker, both labels fall back to their placeholder text.
                Assert.Equal("暂无版本 |  暂无数据", List.EditionVolum);
            }
            finally
            {
                ConfigParam.Set("ServerUrl", serverUrl);
            }
        }
    }
}
