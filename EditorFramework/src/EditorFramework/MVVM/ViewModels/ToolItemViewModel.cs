/*
 * Base view model for toolbar items with a name and an Enabled flag that starts true. Changing
 * Enabled raises OnEnabledChanged before the property notification. KeyBindings returns a fresh
 * empty list unless a subclass overrides it.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace EditorFramework.MVVM.ViewModels
{
  public class ToolItemViewModel : ViewModelBase
  {
    public string Name { get; set; }

    public event System.EventHandler OnEnabledChanged;

    private bool m_Enabled = true;

    public bool Enabled
    {
      get { return m_Enabled; }
      set
      {
        if (value != m_Enabled)
        {
          m_Enabled = value;
          OnEnabledChanged?.Invoke(this, null);
          OnPropertyChanged("Enabled");
        }
      }
    }

    public virtual List<KeyBinding> KeyBindings
    {
      get { return new List<KeyBinding>(); }
    }
  }
}
