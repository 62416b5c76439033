/*
 * Property grid editor for JournalTranslatedStringField values. Each call builds a new
 * JournalTranslatedStringEditor and binds its Field property to the grid row's value.
 */
using Journal.JournalEditor.MVVM.ViewModels.Common;
using Journal.JournalEditor.MVVM.Controls;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using System.Windows;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Journal.JournalEditor.Editors
{
    public class JournalTranslatedStringFieldTypeEditor : ITypeEditor
    {
        public FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            JournalTranslatedStringEditor journalEditor = new JournalTranslatedStringEditor();
            // The binding is one-way: the row's Value reaches the control through
            // FieldConverter<JournalTranslatedStringField>, but edits in the control do not flow
            // back through this binding.
            Binding journalBinding = new Binding("Value")
            {
                Source    = propertyItem,
                Mode      = BindingMode.OneWay,
                Converter = new FieldConverter<JournalTranslatedStringField>()
            };

            BindingOperations.SetBinding(journalEditor, JournalTranslatedStringEditor.FieldProperty, journalBinding);
            return journalEditor;
        }
    }
}
