/*
 * Base view model for dockable panels: it holds a display name, visibility and enabled flags that
 * raise change notifications, and a close command that subclasses assign.
 */
using BelraLor;
using System.Windows.Input;

namespace Stats.StatsEditor.MVVM.ViewModels
{
    public class DockPanelViewModel : AbstractViewModel
    {
        public virtual string Name { get; protected set; }
        bool m_IsVisible = true;
        public bool IsVisible
        {
            get { return m_IsVisible; }
            set { m_IsVisible = value; OnPropertyChanged("IsVisible"); }
        }

        bool m_IsEnabled = true;
        public bool IsEnabled
        {
            get { return m_IsEnabled; }
            set { m_IsEnabled = value; OnPropertyChanged("IsEnabled"); }
        }
        /// <summary>
        /// ContentId is simply Name, and no change notification is raised for it.
        /// </summary>
        public string ContentId { get { return Name; } }

        public ICommand CloseCommand { get; protected set; }
    }
}
