using System.ComponentModel;

namespace EditorFramework.Common
{
    /// <summary>
    /// Base for view models that raise PropertyChanged by property name.
    /// </summary>
    public abstract class INotifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
