/*
 * Exports the courseware library as a home tab through MEF under the IHomeTabItem contract,
 * delegating its work to the CoursewareLibraryContainerVM singleton. Showing the tab builds the
 * action menu if it is not yet initialised. It then re-shows the current menu, or the quality
 * courseware list when no menu is current. Hiding or clearing the tab hides every menu, and
 * clearing also rebuilds the action menu.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace DalviTra
{
    [Export("IHomeTabItem", typeof(IHomeTabItem))]
    public class HomeTabCoursewareLibrary : IHomeTabItem, IHomeTabItemNeedClear
    {
        public HomeTabCoursewareLibrary()
        {
            CoursewareLibraryContainerVM.Instance.TabType = TabType;
        }

        public HomeTabType TabType => HomeTabType.qualitycp;
        public UserControl TabView
        {
            // A new view object is built on each read of TabView.
            get { return new CoursewareLibraryContainerView(); }
        }
        public bool IsShowing { get; set; }
        public void RefreshShow()
        {
            if (!CoursewareLibraryContainerVM.Instance.IsInitAction)
            {
                CoursewareLibraryContainerVM.Instance.InitActionMenu();
            }
            if (CoursewareLibraryContainerVM.Instance.CurrentMenu != null)
            {
                CoursewareLibraryContainerVM.Instance.CurrentMenu.SetPageCheck();
                CoursewareLibraryContainerVM.Instance.CurrentMenu.Show(false);
            }
            else
            {
                QualityCoursewareVM.Instance.Show();
            }
        }

        public void HomeDataClear()
        {
            CoursewareLibraryContainerVM.Instance.HideAll();
            CoursewareLibraryContainerVM.Instance.InitActionMenu();
        }

        public void RefreshHide()
        {
            CoursewareLibraryContainerVM.Instance.HideAll();
        }

        public UserControl GetSubView(string viewName)
        {
            return null;
        }
    }
}
