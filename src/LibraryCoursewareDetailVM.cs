/*
 * View model for the library courseware detail page. RefreshData stores the courseware id, and
 * Show passes that id to the web preview before the base class shows the page. RefreshData must
 * therefore be called before Show.
 */
namespace DalviTra
{
    public class LibraryCoursewareDetailVM : HomeMenuBaseVM
    {
        private static LibraryCoursewareDetailVM _instance;
        public static LibraryCoursewareDetailVM Instance
        {
            get { return _instance ?? (_instance = new LibraryCoursewareDetailVM()); }
        }
        public LibraryCoursewareDetailVM()
        {

        }
        /// <summary>
        /// 优课ID
        /// </summary>
        public int CoursewareId { get; set; } = 0;

        /// <summary>
        /// 刷新属性
        /// </summary>
        public void RefreshData(int qualityCoursewareId)
        {
            CoursewareId = qualityCoursewareId;
        }

        public override void Show(bool ifRecord = true)
        {
            QualityCourseDetailWebPreviewVM.Instance.RefreshShow(CoursewareId);
            base.Show(ifRecord);
        }
    }
}
