/*
 * Web view for a courseware preview page: it watches the shared view model's Url and navigates its
 * browser whenever Url changes, and once at construction so an address set before the control
 * existed still shows.
 */
using System.Windows.Controls;

namespace DalviTra
{
    /// <summary>
    /// 课件详情网页预览: one shared control whose browser follows QualityCourseDetailWebPreviewVM's address.
    /// </summary>
    public partial class QualityCourseDetailWebPreview : UserControl
    {
        private static QualityCourseDetailWebPreview _instance;
        public static QualityCourseDetailWebPreview Instance
        {
            // Created on first use and reused afterwards, so every caller of Instance gets the
            // same control.
            get { return _instance ?? (_instance = new QualityCourseDetailWebPreview()); }
        }

        public QualityCourseDetailWebPreview()
        {
            InitializeComponent();
            QualityCourseDetailWebPreviewVM vm = QualityCourseDetailWebPreviewVM.Instance;
            vm.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(vm.Url))
                {
                    Navigate(vm.Url);
                }
            };
            Navigate(vm.Url);
        }

        private void Navigate(string url)
        {
            // A null or empty Url, as before any RefreshShow, leaves the browser on whatever it
            // already shows.
            if (!string.IsNullOrEmpty(url))
            {
                browser.Navigate(url);
            }
        }
    }
}
