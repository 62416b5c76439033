/*
 * View model for a tool button with a drop-down list of menu items. Its key bindings are rebuilt
 * on every read, from each item that has both a gesture and a command.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace EditorFramework.MVVM.ViewModels
{
  public class DropDownToolButtonViewModel : ToolButtonViewModel
  {
    public override List<KeyBinding> KeyBindings
    {
      get
      {
        List<KeyBinding> keyBindings = new List<KeyBinding>();
        foreach (var item in Items)
        {
          if (item.Gesture != null && item.Command != null)
            keyBindings.Add(new KeyBinding(item.Command, item.Gesture));
        }
        return keyBindings;
      }
    }

    public ObservableCollection<MenuItemViewModel> Items { get; } = new ObservableCollection<MenuItemViewModel>();
  }
}
