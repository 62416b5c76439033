/*
 * A base class for view models that raises PropertyChanged through an overridable method taking
 * the property name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace EditorFramework.MVVM.ViewModels
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
