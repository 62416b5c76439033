/*
 * Property grid editor for JournalCategoryIdField values. Each call builds a new
 * JournalCategoryIdEditor and binds its Field property to the grid row's value.
 */
using Journal.JournalEditor.MVVM.ViewModels.Common;
using Journal.JournalEditor.MVVM.Controls;
using Journal.JournalEditor.MVVM.ViewModels.Fields.Quest;
using System.Windows;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Journal.JournalEditor.Editors
{
    public class JournalCategoryIdFieldTypeEditor : ITypeEditor
    {
        public FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            JournalCategoryIdEditor journalEditor = new JournalCategoryIdEditor();
            // The binding is one-way: the row's Value reaches the control through
            // FieldConverter<JournalCategoryIdField>, but edits in the control do not flow back
            // through this binding.
            Binding journalBinding = new Binding("Value")
            {
                Source    = propertyItem,
                Mode      = BindingMode.OneWay,
                Converter = new FieldConverter<JournalCategoryIdField>()
            };

            BindingOperations.SetBinding(journalEditor, JournalCategoryIdEditor.FieldProperty, journalBinding);
            return journalEditor;
        }
    }
}
