/*
 * Card control for one quality courseware entry. Its dependency properties hold the values the
 * card's XAML binds to. SelectedCoursewareCommand opens the detail page for the courseware passed
 * as the command parameter.
 */
using GalaSoft.MvvmLight.Command;
using System.Windows;
using System.Windows.Controls;

namespace DalviTra
{
    /// <summary>
    /// QualityCourseItem.xaml 的交互逻辑
    /// </summary>
    public partial class QualityCourseItem : UserControl
    {
        /// <summary>
        /// Unlike the other string properties, which default to an empty string, PreviewUrl
        /// defaults to null.
        /// </summary>
        public static readonly DependencyProperty PreviewUrlProperty = DependencyProperty.Register("PreviewUrl", typeof(string), typeof(QualityCourseItem), new PropertyMetadata(null));
        public string PreviewUrl
        {
            get { return (string)GetValue(PreviewUrlProperty); }
            set { this.SetValue(PreviewUrlProperty, value); }
        }

        public static readonly DependencyProperty CoursewareIdProperty = DependencyProperty.Register("CoursewareId", typeof(string), typeof(QualityCourseItem), new PropertyMetadata(string.Empty));
        public string CoursewareId
        {
            get { return (string)GetValue(CoursewareIdProperty); }
            set { this.SetValue(CoursewareIdProperty, value); }
        }

        public static readonly DependencyProperty CoursewareNameProperty = DependencyProperty.Register("CoursewareName", typeof(string), typeof(QualityCourseItem), new PropertyMetadata(string.Empty));
        public string CoursewareName
        {
            get { return (string)GetValue(CoursewareNameProperty); }
            set { this.SetValue(CoursewareNameProperty, value); }
        }

        public static readonly DependencyProperty UserHeadUrlProperty = DependencyProperty.Register("UserHeadUrl", typeof(string), typeof(QualityCourseItem), new PropertyMetadata(string.Empty));
        public string UserHeadUrl
        {
            get { return (string)GetValue(UserHeadUrlProperty); }
            set { this.SetValue(UserHeadUrlProperty, value); }
        }

        public static readonly DependencyProperty UserNameProperty = DependencyProperty.Register("UserName", typeof(string), typeof(QualityCourseItem), new PropertyMetadata(string.Empty));

        public string UserName
        {
            get { return (string)GetValue(UserNameProperty); }
            set { this.SetValue(UserNameProperty, value); }
        }

        public static readonly DependencyProperty DownloadNumProperty = DependencyProperty.Register("DownloadNum", typeof(int), typeof(QualityCourseItem), new PropertyMetadata(0));
        public int DownloadNum
        {
            get { return (int)GetValue(DownloadNumProperty); }
            set { this.SetValue(DownloadNumProperty, value); }
        }

        public QualityCourseItem()
        {
            InitializeComponent();
        }

        private RelayCommand<CoursewareModel> _selectedCoursewareCommand;
        public RelayCommand<CoursewareModel> SelectedCoursewareCommand
        {
            get
            {
                // The command is created on first read and cached in the field. The false argument
                // is MvvmLight's keepTargetAlive flag.
                return _selectedCoursewareCommand ?? (_selectedCoursewareCommand = new RelayCommand<CoursewareModel>(data =>
                {
                    // RefreshData must run before Show, because Show hands CoursewareId to the web
                    // preview. The command parameter must not be null.
                    LibraryCoursewareDetailVM.Instance.RefreshData(data.courseware_id);
                    LibraryCoursewareDetailVM.Instance.Show();
                }, false));
            }
        }
    }
}
