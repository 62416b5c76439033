/*
 * Builds the property grid's editor for a multi-line string field: a JournalMultiLineStringEditor
 * whose Field is bound to the property item's Value through a FieldConverter typed for
 * JournalStringField.
 */
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using System.Windows;
using System.Windows.Data;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.Controls;
using Journal.JournalEditor.MVVM.ViewModels.Common;

namespace Journal.JournalEditor.Editors
{
    public class JournalMultiLineStringFieldTypeEditor : ITypeEditor
    {
        public FrameworkElement ResolveEditor(Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem propertyItem)
        {
            var frameworkElement = new JournalMultiLineStringEditor();
            Binding binding = new Binding("Value");
            binding.Source = propertyItem;
            // One-way, so later changes to the item's Value refresh the editor, but this binding
            // never writes Field back to the item.
            binding.Mode = BindingMode.OneWay;
            binding.Converter = new FieldConverter<JournalStringField>();
            BindingOperations.SetBinding(frameworkElement, JournalMultiLineStringEditor.FieldProperty, binding);

            return frameworkElement;
        }
    }
}
