namespace DalviTra
{
    /// <summary>
    /// 课件详情网页预览VM
    /// </summary>
    public class QualityCourseDetailWebPreviewVM : BaseVM
    {
        private static QualityCourseDetailWebPreviewVM _instance;
        public static QualityCourseDetailWebPreviewVM Instance
        {
            get { return _instance ?? (_instance = new QualityCourseDetailWebPreviewVM()); }
        }

        private string url;
        /// <summary>
        /// 预览页地址
        /// </summary>
        public string Url
        {
            get { return url; }
            set { Set(ref url, value); }
        }

        /// <summary>
        /// Points the preview at the server's page for that courseware.
        /// </summary>
        public void RefreshShow(int coursewareId)
        {
            Url = HttpParam.GetCoursewarePreviewPage(coursewareId);
        }
    }
}
