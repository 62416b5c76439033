/*
 * Builds a collapsed tree node labelled "All" whose children are one template view model per entry
 * in the framework template manager's Objects.Values, in that collection's enumeration order.
 */
namespace RootTemplateSelectorPlugin.MVVM.ViewModels
{
    using System.Linq;
    using DortaLor;

    public class RootTemplateItemAllPaletteViewModel : TreeViewItemViewModel
    {
        public RootTemplateItemAllPaletteViewModel()
        {
            Name = "All";
            IsExpanded = false;

            Children.AddRange(FrameworkPlugin.TemplateManager.Objects.Values.Select(
                    (rootTemplate) =>
                    {
                        return new TreeViewItemRootTemplateViewModel(rootTemplate);
                    }
                )); 
        }
    }
}
