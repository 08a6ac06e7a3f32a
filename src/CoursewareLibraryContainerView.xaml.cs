/*
 * Code-behind for the courseware library container view; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalviTra
{
    /// <summary>
    /// CoursewareLibraryContainerView.xaml 的交互逻辑
    /// </summary>
    public partial class CoursewareLibraryContainerView : UserControl
    {
        public CoursewareLibraryContainerView()
        {
            InitializeComponent();
        }
    }
}
