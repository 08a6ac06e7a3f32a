/*
 * Code-behind for the quality courseware list view, bound to the QualityCoursewareVM singleton.
 * Messenger messages scroll both scroll viewers to the top and close the filter popup when the
 * view container collapses. Selecting a catalog node in the tree finds the list TextBlock whose
 * Tag holds that catalog id, then scrolls the main list so the block sits near the top.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DalviTra
{
    /// <summary>
    /// QualityCoursewareView.xaml 的交互逻辑
    /// </summary>
    public partial class QualityCoursewareView : UserControl
    {


        public QualityCoursewareView()
        {
            InitializeComponent();
            DataContext = QualityCoursewareVM.Instance;
            MessengerHelper.Register(this, QualityCoursewareEvents.ListScrollTOP, (msg) =>
            {
                tiScroll.ScrollToTop();
                scrollViewer.ScrollToTop();
            });
            MessengerHelper.Register(this, CommonEvents.OnViewContainerCollapsed, (msg) =>
              {
                  if (filterPopup.IsOpen)
                  {
                      filterPopup.IsOpen = false;
                  }
              });
        }

        private void MenuScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scv = sender as ScrollViewer;
            if (scv != null)
            {
                // The wheel event is re-raised as a fresh MouseWheelEvent on the same
                // ScrollViewer. e is not marked handled, so the original preview event keeps
                // routing.
                MouseWheelEventArgs arg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                arg.RoutedEvent = MouseWheelEvent;
                arg.Source = sender;
                scv.RaiseEvent(arg);
            }
        }
        /// <summary>
        /// 当目录树变化时滚动到相应位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeView_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var tag = e.NewValue as Catalog;
            if (tag != null)
            {
                TextBlock foundAsText = this.FindFirstVisualChild<TextBlock>(maindataList, FrameworkElement.TagProperty, tag.catalog_id.ToString());//根据tag内容找到目标控件
                if (foundAsText != null)
                {
                    double currentPos = scrollViewer.VerticalOffset;
                    Point currentLocationPoint = new Point(0, currentPos);
                    // Transforming (0, offset) into scrollViewer coordinates adds the current
                    // offset to the block's position in the viewport, which gives its position in
                    // the content. For example, a block 150 below the viewport top at offset 300
                    // yields 450, and subtracting 20 scrolls to 430, leaving the block 20 below
                    // the top.
                    Point headerPointFromScrollViewer = foundAsText.TransformToVisual(scrollViewer).Transform(currentLocationPoint);
                    scrollViewer.ScrollToVerticalOffset(headerPointFromScrollViewer.Y - 20);
                }
            }
        }

        /// <summary>  
        /// 寻找指定附件属性的第一个子控件  
        /// <param name="obj">父控件</param>
        /// <param name="property">属性名称</param>
        /// <param name="childId">子控件ID</param>
        /// </summary>  
        public T FindFirstVisualChild<T>(DependencyObject obj, DependencyProperty property, string childId) where T : DependencyObject
        {
            // Depth-first search in which each child is tested before its own subtree, so the
            // first match in visual-tree order wins. Values are compared as ToString text, so a
            // null property value never matches a non-null childId.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject v = VisualTreeHelper.GetChild(obj, i);
                if (v != null && v is T)
                {
                    if (v.GetValue(property)?.ToString() == childId)
                    {
                        return (T)v;
                    }
                }
                T child = FindFirstVisualChild<T>(v, property, childId);
                if (child != null)
                {
                    return child;
                }
            }
            return null;
        }
    }
}
