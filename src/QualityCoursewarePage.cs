/*
 * Base class for quality courseware pages whose visibility is the bindable IsShow property,
 * toggled by Show and Hide.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalviTra
{
    public abstract class QualityCoursewarePage : BaseVM
    {
        protected QualityCoursewarePage()
        {
        }

        /// <summary>
        /// Hidden, not Collapsed, so a hidden page keeps its layout space.
        /// </summary>
        private Visibility isShow = Visibility.Hidden;
        public Visibility IsShow { get => isShow; set => Set(ref isShow, value); }

        public virtual void Show()
        {
            IsShow = Visibility.Visible;
        }

        public virtual void Hide()
        {
            IsShow = Visibility.Hidden;
        }
    }
}
