namespace RootTemplateSelectorPlugin.MVVM.ViewModels
{
    using AlnoTix;

    /// <summary>
    /// Leaf of the selector's template tree, standing for one root template.
    /// </summary>
    public class TreeViewItemRootTemplateViewModel : TreeViewItemViewModel
    {
        public TreeViewItemRootTemplateViewModel(Entity rootTemplate)
        {
            RootTemplate = rootTemplate;
            Name = rootTemplate.Name;
        }

        public Entity RootTemplate { get; }
    }
}
