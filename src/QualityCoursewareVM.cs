/*
 * Drives a courseware catalog screen: it builds a filter picker, requests the catalog for the
 * chosen edition, grade, subject and volume, and pages more courseware into each catalog node.
 * LoadData queries right away when a picker with an edition already exists; otherwise it builds
 * the picker from saved tags or, on first use, from tags fetched from the server with defaults
 * taken from the logged-in user. Each picker change saves its tags and calls LoadMenuData.
 * LoadMenuData uses IsShowLodingGroupPic, loadingFilter and pendingLoad so that only one catalog
 * request runs at a time and only the latest deferred filter is loaded afterwards. Messages
 * handled in ProcessEvent either force a full reload or bump a download count in the current
 * Model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using DalviTraTools;
using DalviTraModel.Homepage;
using DalviTraTools.PopupTip;

namespace DalviTra
{
    /// <summary>
    /// 精品课程菜单界面VM
    /// </summary>
    public class QualityCoursewareVM : HomeMenuBaseVM
    {
        /// <summary>
        /// Shared instance; the constructor also writes it, so Instance returns the most recently
        /// constructed view model.
        /// </summary>
        private static QualityCoursewareVM _instance;
        /// <summary>
        /// 获取用单例
        /// </summary>
        public static QualityCoursewareVM Instance
        {
            // Creates a view model only when none has been constructed yet.
            get { return _instance ?? (_instance = new QualityCoursewareVM()); }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public QualityCoursewareVM()
        {
            // Overwrites any earlier instance, so a view model created directly still becomes the
            // one Instance returns.
            _instance = this;
            // Subscribes to exactly the two message ids that ProcessEvent switches on below.
            Register(new List<object>
            {
                WindowMessageType.LoadQualityCoursewareInfo,
                HomeEvents.DownLoadSubmitSuccess,//下载提交成功消息
            });
        }
        /// <summary>
        /// 处理事件
        /// </summary>
        /// <param name="msg">传递过来的参数</param>
        public override void ProcessEvent(MsgBase msg)
        {
            // The base handling runs first, before the message is matched against this view
            // model's own ids.
            base.ProcessEvent(msg);//调试消息
            if (msg.msgId is WindowMessageType)
            {
                // 加载界面消息
                switch ((WindowMessageType)msg.msgId)
                {
                    case WindowMessageType.LoadQualityCoursewareInfo:
                        if (IfShow)//当校本课程显示中时加载数据
                        {
                            // Clearing both makes ReLoadData see a null Model and call LoadData,
                            // which, with FilterPicker null, rebuilds the picker from saved tags
                            // instead of reusing the old selection.
                            FilterPicker = null;
                            Model = null;
                            ReLoadData();
                        }
                        break;
                }
            }
            else if (msg.msgId is HomeEvents)
            {
                // 首页消息
                switch ((HomeEvents)msg.msgId)
                {
                    case HomeEvents.DownLoadSubmitSuccess: //下载提交成功
                        if (IfShow)//当校本课程显示中时加载数据
                        {
                            // The message carries the downloaded item; its catalog_id selects the
                            // node and its courseware_id the entry within that node.
                            QualityCoursewareInfoModel info = msg.data as QualityCoursewareInfoModel;
                            // Nothing changes when no catalog is loaded, the catalog id is not in
                            // the list, or the courseware is not among the node's loaded children.
                            if (Model != null && Model.catalog_courseware_list != null && Model.catalog_courseware_list.Count != 0)
                            {
                                CoursewareDetailNode node = Model.catalog_courseware_list.FirstOrDefault(r => r.catalog_id == info.catalog_id);
                                if (node != null && node.child_list != null && node.child_list.Count != 0)
                                {
                                    CoursewareModel courseware = node.child_list.FirstOrDefault(o => o.courseware_id == info.courseware_id);
                                    if (courseware != null)
                                    {
                                        // Only the first matching entry is incremented, locally,
                                        // so the list shows the new count without another request.
                                        courseware.download_num += 1;
                                    }
                                }
                            }
                        }
                        break;
                }
            }
        }

        #region 字段
        private string _lodeResultText = string.Empty;
        private bool isShowLodingGroupPic;
        private string _periodAndSubject;
        private string _editionVolum;
        private QualityCourseLessonInStepModel model = new QualityCourseLessonInStepModel();
        private CoursewareFilterPicker filterPicker;
        private string currentDetailNameText;
        /// <summary>
        /// Edition, grade, subject and volume of the request in flight, compared in LoadMenuData so
        /// that the same filter is not queued again.
        /// </summary>
        private (int, int, int, int) loadingFilter;
        /// <summary>
        /// At most one deferred load; a newer call replaces an older one, and it is taken and
        /// cleared when the running request ends.
        /// </summary>
        private Action pendingLoad;
        #endregion

        #region 属性

        /// <summary>
        /// 加载结果文字
        /// </summary>
        public string LodeResultText
        {
            get { return _lodeResultText; }
            set
            {
                Set(ref _lodeResultText, value);
            }
        }
        /// <summary>
        /// 是否是显示等待加载样式
        /// </summary>
        public bool IsShowLodingGroupPic
        {
            get { return isShowLodingGroupPic; }
            set
            {
                Set(ref isShowLodingGroupPic, value);
            }
        }
        /// <summary>
        /// 学段和学科
        /// </summary>
        public string PeriodAndSubject
        {
            get { return _periodAndSubject; }
            set
            {
                Set(ref _periodAndSubject, value);
            }
        }
        /// <summary>
        /// 版本和册
        /// </summary>
        public string EditionVolum
        {
            get { return _editionVolum; }
            set
            {
                Set(ref _editionVolum, value);
            }
        }

        /// <summary>
        /// Catalog response; each node in catalog_courseware_list holds a page-grown child_list of
        /// courseware.
        /// </summary>
        public QualityCourseLessonInStepModel Model
        {
            get { return model; }
            set
            {
                Set(ref model, value);
            }
        }
        /// <summary>
        /// 属性选择器
        /// </summary>
        public CoursewareFilterPicker FilterPicker
        {
            get { return filterPicker; }
            set
            {
                Set(ref filterPicker, value);
            }
        }
        public string CurrentDetailNameText
        {
            get
            {
                return currentDetailNameText;
            }

            set
            {
                Set(ref currentDetailNameText, value);
            }
        }

        
        #endregion
        #region 函数

        private RelayCommand<CoursewareDetailNode> _moreDataCommand;
        public RelayCommand<CoursewareDetailNode> MoreDataCommand
        {
            get
            {
                if (_moreDataCommand == null)
                {
                    // Fetches the next page of 6 items for one catalog node under the subject
                    // currently selected in FilterPicker.
                    _moreDataCommand = new RelayCommand<CoursewareDetailNode>(
                    ((node) =>
                    {
                        // Visible stays false while the request is in flight and is set true again
                        // on failure, so the page can be asked for again.
                        node.Visible = false;
                        HttpHelper.Post(
                            HttpParam.GetCoursewareLibListByCatalogId(node.catalog_id, FilterPicker.SubjectsSelected.id, node.PageIndex + 1, 6),
                            (msg,res) =>
                            {
                                List<CoursewareModel> data = res.GetData<List<CoursewareModel>>();
                                // A full page means more may exist; for example a reply of 4 items
                                // sets Visible false, while 6 keeps it true.
                                node.Visible = (data.Count >= 6);

                                foreach (var item in data)
                                {
                                    node.child_list.Add(item);
                                }
                                // PageIndex advances only on success, so a failed request is
                                // retried with the same page number.
                                node.PageIndex++;
                            },
                            (msg, res) =>
                            {
                                node.Visible = true;

                                TipManager.Tips(msg);
                            }
                        , false, true);
                    }));
                }
                return _moreDataCommand;
            }
        }

        /// <summary>
        /// 加载菜单数据
        /// </summary>
        public void LoadMenuData(int edition_id, int gradeId, int subject_id, int volume)
        {
            // While a load is running, another filter is kept and loaded when that load ends. The
            // filter being loaded is not requested twice.
            if(IsShowLodingGroupPic)
            {
                // Example: while (1,2,3,1) loads, a call with (1,2,3,1) clears any queued load,
                // and a call with (1,2,3,2) replaces the queued load with itself.
                pendingLoad = loadingFilter == (edition_id, gradeId, subject_id, volume) ? null : () => LoadMenuData(edition_id, gradeId, subject_id, volume);
                return;
            }
            // The filter is recorded and the flag set before posting, so calls made during the
            // request are deferred by the check above.
            loadingFilter = (edition_id, gradeId, subject_id, volume);
            SetShowSelectText();
            IsShowLodingGroupPic = true;
            if (Model != null)
            {
                // Empties the old catalog so it is not shown under the new filter while the
                // request runs.
                Model.catalog_list = new System.Collections.ObjectModel.ObservableCollection<Catalog>();
            }
            LodeResultText = "加载中,请稍后...";
            // The trailing 6 matches the page size MoreDataCommand requests and the 6-child
            // threshold tested in the success handler.
            HttpHelper.Post(
                HttpParam.GetCoursewareLibCatalogList(true, edition_id, gradeId, subject_id, volume, 0, 6),
                (msg, res) =>
                {
                    // The flag is cleared first so that the queued load run at the end of this
                    // handler starts a request instead of being deferred again.
                    IsShowLodingGroupPic = false;
                    QualityCourseLessonInStepModel info = res.GetData<QualityCourseLessonInStepModel>();
                    foreach (var item in info.catalog_courseware_list)
                    {
                        // A node that came back with 6 or more children may have further pages, so
                        // its more option is shown.
                        if (item.child_list.Count >= 6)
                        {
                            item.Visible = true;
                        }
                        else
                        {
                            item.Visible = false;
                        }
                    }
                    Model = info;
                    Send(QualityCoursewareEvents.ListScrollTOP);

                    // The empty text is set only when courseware_list is present and empty; with a
                    // null list the loading text set earlier stays.
                    if (Model?.courseware_list != null)
                    {
                        if (Model?.courseware_list.Count == 0)
                        {
                            LodeResultText = "暂无数据";
                        }
                    }
                    // Exchange takes and clears the queued load in one step, then runs it, so each
                    // deferred filter is loaded once.
                    System.Threading.Interlocked.Exchange(ref pendingLoad, null)?.Invoke();
                },
                (msg, res) =>
                {
                    IsShowLodingGroupPic = false;
                    LodeResultText = "暂无数据";
                    System.Threading.Interlocked.Exchange(ref pendingLoad, null)?.Invoke();
                }
            , false, true);
            // Sent right after the request is started, not from its callbacks.
            Send(QualityCoursewareEvents.LoadSelectPickerSuccess);
        }

        /// <summary>
        /// Builds the two header strings from the picker's selected names, concatenated with no
        /// separator, for example period name plus subject name.
        /// </summary>
        private void SetShowSelectText()
        {
            // 学段和学科
            if (FilterPicker?.PeriodSelected == null || FilterPicker.SubjectsSelected == null || FilterPicker.GradesSelected == null)
            {
                // PeriodAndSubject is left as it was when the picker or any of these three
                // selections is missing.
                EditionVolum = "暂无版本 |  暂无数据";
                return;
            }
            PeriodAndSubject = FilterPicker.PeriodSelected.name + FilterPicker.SubjectsSelected.name;
            // 版本,年级和册
            if (FilterPicker.EditionSelected != null)
            {
                EditionVolum = FilterPicker.EditionSelected.name + " | " + FilterPicker.GradesSelected.name + FilterPicker.VolumesSelected.name;
            }
            else
            {
                EditionVolum = "暂无版本 |  " + FilterPicker.GradesSelected.name + FilterPicker.VolumesSelected.name;
            }

        }

        /// <summary>
        /// Posts the tags request and hands the parsed TagsInfo to success, or the error message to
        /// fail; both callbacks may be null.
        /// </summary>
        static void GetTagsList(Action<TagsInfo> success = null, Action<string> fail = null)
        {
            HttpHelper.Post(HttpParam.GetTagsList(), (msg, res) =>
            {
                TagsInfo tagsInfo = res.GetData<TagsInfo>();
                success?.Invoke(tagsInfo);

            }, (msg, res) =>
            {
                System.Console.WriteLine("GetTagsList 错误:" + msg);
                fail?.Invoke(msg);
            }, false, true);
        }
        
        /// <summary>
        /// Instance entry point for the static request above.
        /// </summary>
        public  void GetTags(Action<TagsInfo> success = null, Action<string> fail = null)
        {
            GetTagsList(success, fail);
        }

        /// <summary>
        /// Restores the picker from tags saved under "FilterCourseLibPicker", reporting true when
        /// they exist and false otherwise; it issues no request itself.
        /// </summary>
        private void LoadFilterPicker(Action<bool> success)
        {
            TagsInfo t = ConfigParam.Get<TagsInfo>("FilterCourseLibPicker");
            if (t != null)
            {
                System.Console.WriteLine("加载选择器成功");
                FilterPicker = new CoursewareFilterPicker(t);
                FilterPicker.ParameterChanged += (name) =>
                {
                    // Saves the choice before loading, so it is kept even when LoadMenuData
                    // defers the call.
                    ConfigParam.Set<TagsInfo>("FilterCourseLibPicker", FilterPicker.tags);
                    // Without an edition no catalog can be requested, so only the header text is
                    // refreshed.
                    if (FilterPicker.EditionSelected != null)
                    {
                        LoadMenuData(FilterPicker.EditionSelected.id, FilterPicker.GradesSelected.id, FilterPicker.SubjectsSelected.id, FilterPicker.VolumesSelected.id);
                    }
                    else
                    {
                        SetShowSelectText();
                    }
                };

                if (success != null)
                {
                    success(true);
                }
            }
            else
            {
                System.Console.WriteLine("选择器没有保存");
                if (success != null)
                {
                    success(false);
                }
            }
        }

        public override sealed void LoadData()
        {
            base.LoadData();
            // With the picker already built and an edition chosen, the catalog is queried right away.
            if (FilterPicker != null && FilterPicker.Editions != null && FilterPicker.EditionSelected != null)//属性选择器已经加载则直接查询
            {
                LoadMenuData(FilterPicker.EditionSelected.id, FilterPicker.GradesSelected.id, FilterPicker.SubjectsSelected.id, FilterPicker.VolumesSelected.id);
            }
            else
            {
                // The reported success flag is not read; whether the server is asked depends only
                // on the shared picker's IsNeedFirstRequest.
                LoadFilterPicker((success) =>
                {
                    if (CoursewareFilterPicker.Instance.IsNeedFirstRequest)//第一次进入需要请求服务器
                    {
                        GetTags((data) =>
                        {
                            // Cleared only on success, so a failed tags request is tried again the
                            // next time LoadData reaches this point.
                            CoursewareFilterPicker.Instance.IsNeedFirstRequest = false;
                            // User defaults are applied only when logged in and the server left
                            // the subject unselected (index -1).
                            if (UserInfo.IfLogin && data.subjectIndex == -1)
                            {
                                UserModel user = UserInfo.User;
                                if (user != null)
                                {
                                    // Term 1 selects the first volume; any other term selects the
                                    // second.
                                    data.volumeIndex = user.term == 1 ? 0 : 1;
                                    string subjectName = "";
                                    // Maps the user's subject id to a name to look up among the
                                    // subjects the picker offers (the user's own, in subject_list
                                    // order). Other ids leave subjectName unset.
                                    switch (user.subject_id)
                                    {
                                        case 1:
                                            subjectName = "数学";
                                            break;
                                        case 2:
                                            subjectName = "英语";
                                            break;
                                        case 3:
                                            subjectName = "语文";
                                            break;
                                    }
                                    // The index counts only the user's own subjects, so it matches
                                    // the position the picker is expected to show; for example
                                    // with vice subject 1 and main subject 2, the list keeps
                                    // subject_list order.
                                    int subjectIndex = data.subject_list.Where(t => t.id == user.subject_id || (user.vice_subject_list?.Contains(t.id) ?? false)).ToList().FindIndex(t => t.name == subjectName);
                                    // A subject not found, including an unmapped id, falls back to
                                    // the first of the user's subjects.
                                    subjectIndex = subjectIndex < 0 ? 0 : subjectIndex;
                                    data.subjectIndex = subjectIndex;
                                }
                            }
                            // Replaces any picker restored by LoadFilterPicker; these fetched tags
                            // are saved only when the selection first changes.
                            FilterPicker = new CoursewareFilterPicker(data);
                            FilterPicker.ParameterChanged += (name) =>
                            {
                                ConfigParam.Set<TagsInfo>("FilterCourseLibPicker", FilterPicker.tags);
                                if (FilterPicker.EditionSelected != null)
                                {
                                    LoadMenuData(FilterPicker.EditionSelected.id, FilterPicker.GradesSelected.id, FilterPicker.SubjectsSelected.id, FilterPicker.VolumesSelected.id);
                                }
                                else
                                {
                                    SetShowSelectText();
                                    // Unlike the handler in LoadFilterPicker, this one also
                                    // empties both catalog lists of a loaded model when no edition is selected.
                                    if (Model != null)
                                    {
                                        // Clearing catalog_courseware_list too removes pages
                                        // already loaded by MoreDataCommand.
                                        Model.catalog_list = new System.Collections.ObjectModel.ObservableCollection<Catalog>();
                                        Model.catalog_courseware_list = new System.Collections.ObjectModel.ObservableCollection<CoursewareDetailNode>();
                                    }
                                }
                            };
                        }, (fail) =>
                        {
                            // On failure no picker is built, so SetShowSelectText shows its
                            // no-data header.
                            SetShowSelectText();
                        });
                    }
                });
            }
        }

        public override void Show(bool ifRecord = true)
        {
            // Data is checked and reloaded before the base class shows the menu.
            ReLoadData();
            base.Show(ifRecord);
        }
        private void ReLoadData()
        {
            
            // Reloads when Model is null, courseware_list is null, or the loaded lists are empty
            // in any of the tested combinations; a catalog_list emptied by a running LoadMenuData
            // also qualifies.
            if (Model?.courseware_list == null || (Model?.courseware_list.Count == 0 && Model.catalog_courseware_list == null) || (Model?.catalog_courseware_list?.Count == 0 && Model.catalog_list == null) || Model?.catalog_list?.Count == 0)
            {
                LoadData();
                // Clears the selected detail title because the catalog is about to change.
                CurrentDetailNameText = string.Empty;
            }
        }
        #endregion
    }
}
