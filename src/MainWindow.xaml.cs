using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Controls;

namespace DalviTra
{
    /// <summary>
    /// 主窗口: composes the "IHomeTabItem" exports of this program and shows each one's TabView.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly CompositionContainer container = new CompositionContainer(new AssemblyCatalog(typeof(MainWindow).Assembly));

        public MainWindow()
        {
            InitializeComponent();
            foreach (IHomeTabItem tab in container.GetExportedValues<IHomeTabItem>("IHomeTabItem"))
            {
                tabs.Items.Add(new TabItem { Header = tab.TabType.ToString(), Content = tab.TabView, Tag = tab });
            }
            tabs.SelectedIndex = 0;
        }

        /// <summary>
        /// The tab that is left hides its pages; the tab that is chosen shows them.
        /// </summary>
        private void Tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != tabs)
            {
                return;
            }
            foreach (TabItem left in e.RemovedItems)
            {
                IHomeTabItem tab = (IHomeTabItem)left.Tag;
                tab.IsShowing = false;
                tab.RefreshHide();
            }
            foreach (TabItem shown in e.AddedItems)
            {
                IHomeTabItem tab = (IHomeTabItem)shown.Tag;
                tab.IsShowing = true;
                tab.RefreshShow();
            }
        }
    }
}
