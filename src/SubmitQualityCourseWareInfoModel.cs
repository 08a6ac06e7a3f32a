/*
 * Bindable form of the fields sent when submitting a courseware resource. Most properties keep a
 * backing field and raise PropertyChanged with their own name; the auto-properties raise nothing.
 * Setting Courseware_file_name also fills a shortened copy for display.
 */
using System;
using GalaSoft.MvvmLight;

namespace DalviTra
{
    /// <summary>
    /// 提交校本资源模型
    /// </summary>
    public class SubmitQualityCourseWareInfoModel : BaseModel
    {
        /// <summary>
        /// 版本目录ID（编辑时需填写）
        /// </summary>
        private int catalog_id;

        /// <summary>
        /// 目录ID（编辑时需填写）
        /// </summary>
        public int Catalog_id
        {
            get
            {
                return catalog_id;
            }

            set
            {
                this.catalog_id = value;
                // The name passed must match the property name exactly, or bound views will not
                // refresh; the same holds in every setter below.
                RaisePropertyChanged("Catalog_id");
            }
        }

        /// <summary>
        /// 栏目(精品课程、精品教案)ID
        /// </summary>
        private int classification_id;

        /// <summary>
        /// 栏目(精品课程、精品教案)ID
        /// </summary>
        public int Classification_id
        {
            get
            {
                return classification_id;
            }

            set
            {
                this.classification_id = value;
                RaisePropertyChanged("Classification_id");
            }
        }
        /// <summary>
        /// 栏目(精品课程、精品教案)名称，本地附加属性
        /// </summary>
        public string Classification_Name
        {
            // An auto-property, so changing it raises no change notification.
            get;set;
        }
        /// <summary>
        /// 云课件ID
        /// </summary>
        private long cloud_courseware_id;

        /// <summary>
        /// 云课件ID
        /// </summary>
        public long Cloud_courseware_id
        {
            get
            {
                return cloud_courseware_id;
            }

            set
            {
                this.cloud_courseware_id = value;
                RaisePropertyChanged("Cloud_courseware_id");
            }
        }

        /// <summary>
        /// 内容
        /// </summary>
        private string content;

        /// <summary>
        /// 内容
        /// </summary>
        public string Content
        {
            get
            {
                return content;
            }

            set
            {
                this.content = value;
                RaisePropertyChanged("Content");
            }
        }
        /// <summary>
        /// 课件文件名称
        /// </summary>
        private string courseware_file_name;
        /// <summary>
        /// 课件文件名称
        /// </summary>
        public string Courseware_file_name
        {
            get
            {
                return courseware_file_name;
            }

            set
            {
                this.courseware_file_name = value;
                if(value != null)
                {
                    // Setting null leaves the previous short name in place; otherwise the copy is
                    // cut by StringHelper.GetSubString with 20 and raises its own notification
                    // before this property's.
                    Courseware_file_name_str = StringHelper.GetSubString(value, 20);
                }
                RaisePropertyChanged("Courseware_file_name");
            }
        }
        /// <summary>
        /// 课件文件名称(界面绑定用)
        /// </summary>
        private string courseware_file_name_str;
        /// <summary>
        /// 课件文件名称(界面绑定用)
        /// </summary>
        public string Courseware_file_name_str
        {
            get
            {
                return courseware_file_name_str;
            }

            set
            {
                this.courseware_file_name_str = value;
                RaisePropertyChanged("Courseware_file_name_str");
            }
        }
        /// <summary>
        /// 课件链接
        /// </summary>
        private string courseware_url;

        /// <summary>
        /// 课件链接
        /// </summary>
        public string Courseware_url
        {
            get
            {
                return courseware_url;
            }

            set
            {
                this.courseware_url = value;
                RaisePropertyChanged("Courseware_url");
            }
        }

        /// <summary>
        /// ID，新建忽略，更新必填
        /// </summary>
        private int id;

        /// <summary>
        /// ID，新建忽略，更新必填
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }

            set
            {
                this.id = value;
                RaisePropertyChanged("Id");
            }
        }
        /// <summary>
        /// 当前页码
        /// </summary>
        public int page_no { get; set; }
        /// <summary>
        /// 每页条数
        /// </summary>
        public int page_size { get; set; }
        /// <summary>
        /// 课件大小
        /// </summary>
        public int File_size { get; set; }
        /// <summary>
        /// 课件类型
        /// </summary>
        public int File_type { get; set; }
        /// <summary>
        /// 下载价格
        /// </summary>
        private int price;

        /// <summary>
        /// 下载价格
        /// </summary>
        public int Price
        {
            get
            {
                return price;
            }

            set
            {
                this.price = value;
                RaisePropertyChanged("Price");
            }
        }

        /// <summary>
        /// 学段ID
        /// </summary>
        private int school_section;

        /// <summary>
        /// 学段ID
        /// </summary>
        public int School_section
        {
            get
            {
                return school_section;
            }

            set
            {
                this.school_section = value;
                RaisePropertyChanged("School_section");
            }
        }

        /// <summary>
        /// 科目id
        /// </summary>
        private int subject;

        /// <summary>
        /// 科目id
        /// </summary>
        public int Subject
        {
            get
            {
                return subject;
            }

            set
            {
                this.subject = value;
                RaisePropertyChanged("Subject");
            }
        }

        /// <summary>
        /// Kept separately from Subject; setting one does not update the other, and this one raises
        /// no notification.
        /// </summary>
        public int subject_id { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        private string title;

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }

            set
            {
                this.title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// 课件类型：(1精品课程, 2精品课件 ,3 课例视频,4课本视频,5专题视频片段)
        /// </summary>
        private int type = 1;

        /// <summary>
        /// 课件类型：(1精品课程, 2精品课件 ,3 课例视频,4课本视频,5专题视频片段)
        /// </summary>
        public int Type
        {
            get
            {
                return type;
            }

            set
            {
                this.type = value;
                RaisePropertyChanged("Type");
            }
        }

        
    }
}
