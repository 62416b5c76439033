namespace EditorFramework.MVVM.ViewModels
{
  public class ToolToggleViewModel : ToolButtonViewModel
  {
    public bool CheckOnClick { get; set; }

    public event System.EventHandler OnCheckedChanged;

    private bool m_Checked;

    public bool Checked
    {
      get { return m_Checked; }
      set
      {
        if (value != m_Checked)
        {
          m_Checked = value;
          // Fires before PropertyChanged, only on a real change. ToolButton copies it into
          // Checked.
          OnCheckedChanged?.Invoke(this, null);
          OnPropertyChanged(nameof(Checked));
        }
      }
    }
  }
}
