/*
 * Toolbar separator item whose name is preset to "separator".
 */
namespace EditorFramework.MVVM.ViewModels
{
  public sealed class ToolSeparatorViewModel : ToolItemViewModel
  {
    public ToolSeparatorViewModel()
    {
      Name = "separator";
    }
  }
}
