/*
 * Property grid editor for JournalObjectiveIdField values. Each call builds a new
 * JournalObjectiveIdEditor and binds its Field property to the grid row's value.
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
    public class JournalObjectiveIdFieldTypeEditor : ITypeEditor
    {
        public FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            JournalObjectiveIdEditor journalEditor = new JournalObjectiveIdEditor();
            // The binding is one-way: the row's Value reaches the control through
            // FieldConverter<JournalObjectiveIdField>, but edits in the control do not flow back
            // through this binding.
            Binding journalBinding = new Binding("Value")
            {
                Source    = propertyItem,
                Mode      = BindingMode.OneWay,
                Converter = new FieldConverter<JournalObjectiveIdField>()
            };

            BindingOperations.SetBinding(journalEditor, JournalObjectiveIdEditor.FieldProperty, journalBinding);
            return journalEditor;
        }
    }
}
