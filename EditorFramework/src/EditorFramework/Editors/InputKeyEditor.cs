/*
 * Property grid editor that creates an InputKeyEditorControl for each property and binds the
 * control's Keys dependency property to the property item's Value. The binding is two-way, or
 * one-way when the item is read-only.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace EditorFramework.Editors
{
  public class InputKeyEditor : Xceed.Wpf.Toolkit.PropertyGrid.Editors.ITypeEditor
  {
    private InputKeyEditorControl Control { get; set; }

    public FrameworkElement ResolveEditor(PropertyItem propertyItem)
    {
      Control = new InputKeyEditorControl();
      Binding binding = new Binding("Value") { Source = propertyItem, Mode = propertyItem.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay };
      BindingOperations.SetBinding(Control, InputKeyEditorControl.KeysProperty, binding);
      return Control;
    }
  }
}
