/*
 * View model for one named toolbar: an observable list of tool items plus an enabled flag that
 * notifies only on change.
 */
using System.Collections.ObjectModel;

namespace EditorFramework.MVVM.ViewModels
{
  public sealed class ToolBarViewModel : ViewModelBase
  {
    public string Name { get; }

    public ToolBarViewModel(string name)
    {
      Name = name;
    }

    public ObservableCollection<ToolItemViewModel> Items { get; } = new ObservableCollection<ToolItemViewModel>();

    private bool m_IsEnabled;

    public bool IsEnabled
    {
      get { return m_IsEnabled; }
      set
      {
        if (value != m_IsEnabled)
        {
          m_IsEnabled = value;
          OnPropertyChanged(nameof(IsEnabled));
        }
      }
    }

    /// <summary>
    /// Linear search by exact, case-sensitive name that returns the first match, or null when
    /// nothing matches.
    /// </summary>
    public ToolItemViewModel FindItem(string name)
    {
      for (int i = 0; i < Items.Count; ++i)
      {
        if (Items[i].Name == name)
          return Items[i];
      }
      return null;
    }
  }
}
