using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Journal.JournalEditor.Controls
{
    /// <summary>
    /// Template column that shows one property of the row (its Binding) through the cell templates,
    /// so the cell's content is that property's value (a field view model) rather than the row.
    /// </summary>
    public class DataGridBoundTemplateColumn : DataGridTemplateColumn
    {
        public BindingBase Binding { get; set; }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            return Bind(base.GenerateElement(cell, dataItem));
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            return Bind(base.GenerateEditingElement(cell, dataItem));
        }

        private FrameworkElement Bind(FrameworkElement element)
        {
            if (Binding != null && element is ContentPresenter presenter)
            {
                BindingOperations.SetBinding(presenter, ContentPresenter.ContentProperty, Binding);
            }

            return element;
        }
    }
}
