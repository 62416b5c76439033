/*
 * Base view model for menu entries, holding text, an enabled flag and an untyped tag. Text and
 * IsEnabled raise property-change notification only when the value actually changes.
 */
using System.ComponentModel;

namespace EditorFramework.MVVM.ViewModels
{
  public class MenuItemBaseViewModel : ViewModelBase
  {
    private string m_Text;

    public string Text
    {
      get { return m_Text; }
      set
      {
        if (value != m_Text)
        {
          m_Text = value;
          OnPropertyChanged(nameof(Text));
        }
      }
    }

    /// <summary>
    /// Shared with MenuItemViewModel, whose IsEnabled override writes this field directly.
    /// </summary>
    protected bool m_IsEnabled;

    public virtual bool IsEnabled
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

    [TypeConverter(typeof(StringConverter))]
    public object Tag { get; set; }
  }
}
