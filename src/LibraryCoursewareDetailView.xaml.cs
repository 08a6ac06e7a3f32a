/*
 * Code-behind for the detail view. It binds to the detail view model and hosts the shared web
 * preview control in its grid only while the view is visible.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalviTra
{
    /// <summary>
    /// LibraryCoursewareDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class LibraryCoursewareDetailView : UserControl
    {
        public LibraryCoursewareDetailView()
        {
            InitializeComponent();
            this.DataContext = LibraryCoursewareDetailVM.Instance;
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // The shared preview is added on show and removed on hide, because a WPF element
                // can have only one parent. DalyBack collapses 100 ms after the view shows.
                ContentGrid.Children.Add(QualityCourseDetailWebPreview.Instance);
                TimerHelper.Deley(100, () =>
                {
                    DalyBack.Visibility = Visibility.Collapsed;
                });
            }
            else
            {
                ContentGrid.Children.Clear();
                DalyBack.Visibility = Visibility;
            }
        }
    }
}
