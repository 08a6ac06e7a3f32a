using System.Windows.Controls;

namespace DalviTra
{
    public enum HomeTabType
    {
        qualitycp,
    }

    /// <summary>
    /// 首页标签页: the main window shows its TabView and calls RefreshShow and RefreshHide.
    /// </summary>
    public interface IHomeTabItem
    {
        HomeTabType TabType { get; }
        UserControl TabView { get; }
        bool IsShowing { get; set; }
        void RefreshShow();
        void RefreshHide();
        UserControl GetSubView(string viewName);
    }

    /// <summary>
    /// 需要清理数据的标签页
    /// </summary>
    public interface IHomeTabItemNeedClear
    {
        void HomeDataClear();
    }
}
