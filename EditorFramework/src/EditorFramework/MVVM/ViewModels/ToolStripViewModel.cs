/*
 * Holds the toolbars of a tool strip as an observable collection.
 */
using System.Collections.ObjectModel;

namespace EditorFramework.MVVM.ViewModels
{
  public class ToolStripViewModel
  {
    public ObservableCollection<ToolBarViewModel> Items { get; } = new ObservableCollection<ToolBarViewModel>();
  }
}
