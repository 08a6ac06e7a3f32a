/*
 * Data shapes for catalogs and courseware; the snake_case property names are the keys Newtonsoft
 * matches when ResponseModel.GetData reads them, and only the download count raises change
 * notifications.
 */
namespace DalviTra
{
    /// <summary>
    /// 目录(章节)
    /// </summary>
    public class Catalog
    {
        public int catalog_id { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// 课件
    /// </summary>
    public class CoursewareModel : BaseModel
    {
        public int courseware_id { get; set; }
        public string name { get; set; }
        public string preview_url { get; set; }
        public string head_url { get; set; }
        public string user_name { get; set; }

        /// <summary>
        /// Backing field for download_num; Set raises PropertyChanged only when the value really
        /// changes, so a bound counter refreshes.
        /// </summary>
        private int _download_num;
        /// <summary>
        /// 下载次数
        /// </summary>
        public int download_num
        {
            get { return _download_num; }
            set { Set(ref _download_num, value); }
        }
    }
}
