/*
 * Singleton view model for the system courseware library container. Constructing it sets it as
 * ParentMenu of both the quality courseware list and the courseware detail page.
 */
namespace DalviTra
{
    /// <summary>
    /// 资源->系统课件库视图模型
    /// </summary>
    class CoursewareLibraryContainerVM : HomeMenuBaseVM
    {
        protected static CoursewareLibraryContainerVM _instance;

        public static CoursewareLibraryContainerVM Instance
        {
            get { return _instance ?? (_instance = new CoursewareLibraryContainerVM()); }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public CoursewareLibraryContainerVM()
        {
            _instance = this;

            QualityCoursewareVM.Instance.ParentMenu = this;
            LibraryCoursewareDetailVM.Instance.ParentMenu = this;
        }
    }
}
