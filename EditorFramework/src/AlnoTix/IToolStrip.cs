/*
 * Lets a caller add a tool item view model to a toolbar named by string.
 */
using EditorFramework.MVVM.ViewModels;

namespace AlnoTix
{
    public interface IToolStrip
    {
        void AddItem(ToolItemViewModel item, string toolBarName);
    }
}
