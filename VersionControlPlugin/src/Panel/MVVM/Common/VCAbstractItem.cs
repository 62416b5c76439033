using System.ComponentModel;

namespace VCPlugin.Panel.MVVM.Common
{
    /// <summary>
    /// Base of the panel's tree entries (changelists and their files): selection state and change
    /// notification for bindings.
    /// </summary>
    public abstract class VCAbstractItem : INotifyPropertyChanged
    {
        private bool m_IsSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                if (m_IsSelected != value)
                {
                    m_IsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
