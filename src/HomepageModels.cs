/*
 * Bindable containers for the quality courseware page: the catalog list, one node per catalog
 * holding the courseware loaded for it with a "more" flag and its last loaded page, and a flat
 * list of all courseware; the collection setters notify, so assigning a new list rebinds the
 * views.
 */
using System.Collections.ObjectModel;
using DalviTra;
using GalaSoft.MvvmLight;

namespace DalviTraModel.Homepage
{
    /// <summary>
    /// 精品课件列表: catalogs, each catalog's page of courseware, and all courseware of the page
    /// </summary>
    public class QualityCourseLessonInStepModel : ObservableObject
    {
        private ObservableCollection<Catalog> _catalog_list;
        public ObservableCollection<Catalog> catalog_list
        {
            get { return _catalog_list; }
            set { Set(ref _catalog_list, value); }
        }

        /// <summary>
        /// One node per catalog, each pairing the catalog with the courseware loaded for it so far.
        /// </summary>
        private ObservableCollection<CoursewareDetailNode> _catalog_courseware_list;
        public ObservableCollection<CoursewareDetailNode> catalog_courseware_list
        {
            get { return _catalog_courseware_list; }
            set { Set(ref _catalog_courseware_list, value); }
        }

        private ObservableCollection<CoursewareModel> _courseware_list;
        public ObservableCollection<CoursewareModel> courseware_list
        {
            get { return _courseware_list; }
            set { Set(ref _courseware_list, value); }
        }
    }

    /// <summary>
    /// 一个目录及其已加载的课件
    /// </summary>
    public class CoursewareDetailNode : ObservableObject
    {
        public int catalog_id { get; set; }
        public string name { get; set; }
        /// <summary>
        /// A plain property: changes to its items reach the view through the collection, but
        /// assigning a new list raises no notification.
        /// </summary>
        public ObservableCollection<CoursewareModel> child_list { get; set; }

        private bool _visible;
        /// <summary>
        /// 是否显示"更多"按钮
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set { Set(ref _visible, value); }
        }

        /// <summary>
        /// 已加载的最后一页(从0开始)
        /// </summary>
        public int PageIndex { get; set; }
    }

    /// <summary>
    /// 课件下载信息
    /// </summary>
    public class QualityCoursewareInfoModel
    {
        /// <summary>
        /// Fields rather than properties, so WPF binding cannot reach them; together they name one
        /// courseware and the catalog it belongs to.
        /// </summary>
        public int catalog_id;
        public int courseware_id;
    }
}
