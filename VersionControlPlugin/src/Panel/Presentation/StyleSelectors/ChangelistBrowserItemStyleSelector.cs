using System.Windows;
using System.Windows.Controls;
using VCPlugin.Panel.MVVM;
using VCPlugin.Panel.Presentation.Controls;


namespace VCPlugin.Panel.Presentation.StyleSelectors
{
    /// <summary>
    /// This <see cref="StyleSelector"/> uses the style attached to the type instead of the BasedOn style.
    /// </summary>
    public sealed class ChangelistBrowserItemStyleSelector: StyleSelector
    {
        /// <summary>
        /// When overridden in a derived class, returns a <see cref="T:System.Windows.Style"/> based on custom logic.
        /// </summary>
        /// <remarks>
        /// This looks up the style by the type of the item and checks if there are any styles attached.
        /// </remarks>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Without a FrameworkElement container there is no resource lookup scope, so null is
            // returned and WPF falls back to its default item style.
            if (container is FrameworkElement element)
            {
                // The item's runtime type is used as the resource key, matching implicit styles
                // keyed by type; a resource that is not a Style gives null.
                return element.TryFindResource(item.GetType()) as Style;
            }

            return null;
        }
    }
}
