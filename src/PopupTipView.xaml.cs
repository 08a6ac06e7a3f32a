using System.Windows;
using System.Windows.Controls;
using DalviTra;

namespace DalviTraTools.PopupTip
{
    /// <summary>
    /// 弹出提示: shows what TipManager sends for three seconds.
    /// </summary>
    public partial class PopupTipView : UserControl
    {
        private int shownCount;

        public PopupTipView()
        {
            InitializeComponent();
            MessengerHelper.Register(this, TipManager.TipsMsgId, (msg) =>
            {
                TipText.Text = msg.data as string;
                Visibility = Visibility.Visible;
                int shown = ++shownCount;
                TimerHelper.Deley(3000, () =>
                {
                    // A newer tip keeps its own three seconds.
                    if (shown == shownCount)
                    {
                        Visibility = Visibility.Collapsed;
                    }
                });
            });
        }
    }
}
