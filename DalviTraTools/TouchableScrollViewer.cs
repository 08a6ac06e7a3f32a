using System.Windows.Controls;
using System.Windows.Input;

namespace DalviTra
{
    /// <summary>
    /// 支持触摸拖动的滚动视图
    /// </summary>
    public class TouchableScrollViewer : ScrollViewer
    {
        public TouchableScrollViewer()
        {
            PanningMode = PanningMode.Both;
        }

        /// <summary>
        /// Keeps the window from bouncing when a touch drag reaches the end of the content.
        /// </summary>
        protected override void OnManipulationBoundaryFeedback(ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
