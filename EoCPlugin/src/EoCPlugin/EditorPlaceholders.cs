using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace EoCPlugin
{
    /// <summary>
    /// Light-weight editor shown in place of a resource editor until the property is edited: the
    /// property's value as plain text.
    /// </summary>
    public abstract class ResourceIdEditorPlaceholder : ITypeEditor
    {
        public FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            TextBlock text = new TextBlock();
            text.SetBinding(TextBlock.TextProperty, new Binding("Value") { Source = propertyItem, Mode = BindingMode.OneWay });
            return text;
        }
    }

    public class VisualResourceIdEditorPlaceholder : ResourceIdEditorPlaceholder { }

    public class PhysicsResourceIdEditorPlaceholder : ResourceIdEditorPlaceholder { }

    public class MaterialResourceIdEditorPlaceholder : ResourceIdEditorPlaceholder { }

    public class TextureResourceIdEditorPlaceholder : ResourceIdEditorPlaceholder { }

    public class VisualOrEffectResourceIdEditorPlaceholder : ResourceIdEditorPlaceholder { }
}
