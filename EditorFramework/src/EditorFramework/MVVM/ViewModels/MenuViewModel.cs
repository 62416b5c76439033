/*
 * Holds the top-level items of a menu as an observable collection.
 */
using System.Collections.ObjectModel;

namespace EditorFramework.MVVM.ViewModels
{
  public class MenuViewModel
  {
    public ObservableCollection<MenuItemViewModel> Items { get; } = new ObservableCollection<MenuItemViewModel>();
  }
}
