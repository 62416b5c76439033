/*
 * Toolbar item shown as a label, adding nothing to its base.
 */
namespace EditorFramework.MVVM.ViewModels
{
  public sealed class ToolLabelViewModel : ToolItemViewModel
  {
  }
}
