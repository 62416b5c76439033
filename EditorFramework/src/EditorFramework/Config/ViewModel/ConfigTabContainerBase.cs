/*
 * Base for view models that hold configuration tabs. It tracks the selected tab and raises a
 * change notification for SelectedItem. Subclasses decide how components are added, removed and
 * cleared.
 */
using EditorFramework.Common;

namespace EditorFramework.Config.ViewModel
{
    public abstract class ConfigTabContainerBase : INotifier
    {
        #region Variables

        protected ConfigTabBase m_SelectedItem;

        #endregion Variables

        #region Properties

        public ConfigTabBase SelectedItem
        {
            get { return m_SelectedItem; }
            set
            {
                // Reference comparison means assigning the same tab again raises no SelectedItem
                // notification.
                if (m_SelectedItem != value)
                {
                    m_SelectedItem = value;
                    NotifyPropertyChanged("SelectedItem");
                }
            }
        }

        #endregion Properties

        #region Ctor

        protected ConfigTabContainerBase()
        {
            m_SelectedItem = null;
        }

        #endregion Ctor

        #region Methods

        public abstract void Clear();

        public abstract void RemoveComponent(object component);

        public abstract void AddComponent(object component);

        #endregion Methods
    }
}
