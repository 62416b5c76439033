// Stand-in for the Xceed WPF Toolkit property grid editor contract (PropertyGrid.Editors.ITypeEditor).
using System.Windows;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Editors
{
    /// <summary>Builds the element that edits one property item; it usually binds to the item's Value.</summary>
    public interface ITypeEditor
    {
        FrameworkElement ResolveEditor(PropertyItem propertyItem);
    }
}
