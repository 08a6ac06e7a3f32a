using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;

namespace DalviTra
{
    /// <summary>
    /// 菜单(页面)基类: a menu holds pages, shows one at a time and records them for the back command.
    /// </summary>
    public abstract class HomeMenuBaseVM : BaseVM
    {
        private readonly List<HomeMenuBaseVM> pages = new List<HomeMenuBaseVM>();
        private readonly List<HomeMenuBaseVM> record = new List<HomeMenuBaseVM>();

        private HomeMenuBaseVM parentMenu;
        /// <summary>
        /// 父菜单: setting it makes this page one of the parent's pages.
        /// </summary>
        public HomeMenuBaseVM ParentMenu
        {
            get { return parentMenu; }
            set
            {
                parentMenu = value;
                if (value != null && !value.pages.Contains(this))
                {
                    value.pages.Add(this);
                }
            }
        }

        public HomeTabType TabType { get; set; }

        private bool ifShow;
        /// <summary>
        /// 是否显示
        /// </summary>
        public bool IfShow
        {
            get { return ifShow; }
            set { Set(ref ifShow, value); }
        }

        /// <summary>
        /// 当前显示的页面
        /// </summary>
        public HomeMenuBaseVM CurrentMenu { get; private set; }

        /// <summary>
        /// 菜单是否已初始化
        /// </summary>
        public bool IsInitAction { get; private set; }

        /// <summary>
        /// Hides the parent's other pages and shows this one. With ifRecord the parent records it
        /// as its current page and in its back record.
        /// </summary>
        public virtual void Show(bool ifRecord = true)
        {
            if (ParentMenu != null)
            {
                foreach (HomeMenuBaseVM page in ParentMenu.pages)
                {
                    if (page != this)
                    {
                        page.IfShow = false;
                    }
                }
                if (ifRecord)
                {
                    ParentMenu.CurrentMenu = this;
                    if (ParentMenu.record.Count == 0 || ParentMenu.record[ParentMenu.record.Count - 1] != this)
                    {
                        ParentMenu.record.Add(this);
                    }
                }
            }
            IfShow = true;
        }

        /// <summary>
        /// 隐藏全部页面
        /// </summary>
        public void HideAll()
        {
            foreach (HomeMenuBaseVM page in pages)
            {
                page.IfShow = false;
            }
            Send(CommonEvents.OnViewContainerCollapsed);
        }

        /// <summary>
        /// 初始化菜单: forgets the current page and the back record.
        /// </summary>
        public void InitActionMenu()
        {
            CurrentMenu = null;
            record.Clear();
            IsInitAction = true;
        }

        /// <summary>
        /// Makes this page its parent's current page without recording it.
        /// </summary>
        public void SetPageCheck()
        {
            if (ParentMenu != null)
            {
                ParentMenu.CurrentMenu = this;
            }
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        public virtual void LoadData()
        {
        }

        private RelayCommand backCommand;
        /// <summary>
        /// 返回: shows the page recorded before the current one.
        /// </summary>
        public RelayCommand BackCommand
        {
            get
            {
                return backCommand ?? (backCommand = new RelayCommand(() =>
                {
                    if (record.Count < 2)
                    {
                        return;
                    }
                    record.RemoveAt(record.Count - 1);
                    HomeMenuBaseVM previous = record[record.Count - 1];
                    previous.SetPageCheck();
                    previous.Show(false);
                }));
            }
        }
    }
}
