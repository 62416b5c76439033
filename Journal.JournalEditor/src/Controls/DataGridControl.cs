/*
 * Turns keyboard shortcuts on the grid into calls on bindable commands. When a row is selected,
 * Delete, Ctrl+C and Ctrl+V go to the row commands, which receive the selected item. When no row
 * is selected but exactly one cell is, Ctrl+C and Ctrl+V on a cell that is not editing go to the
 * cell commands. For that case the column's binding path and reflection find the view model behind
 * the cell. Any key handled here skips the base DataGrid processing; every other key reaches it
 * unchanged.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Journal.JournalEditor.MVVM.ViewModels;

namespace Journal.JournalEditor.Controls
{
    public sealed class DataGridControl : DataGrid
    {
        /// <summary>
        /// The default is null. With no command bound, Delete still counts as handled on a selected
        /// row, so it does nothing.
        /// </summary>
        public static readonly DependencyProperty RemoveRowCommandProperty =
            DependencyProperty.Register("RemoveRowCommand", typeof(ICommand), typeof(DataGridControl), new PropertyMetadata(default(ICommand)));

        public ICommand RemoveRowCommand
        {
            get { return (ICommand)GetValue(RemoveRowCommandProperty); }
            set { SetValue(RemoveRowCommandProperty, value); }
        }

        /// <summary>
        /// This command and PasteRowCommand are passed the selected row item as their parameter.
        /// </summary>
        public static readonly DependencyProperty CopyRowCommandProperty =
            DependencyProperty.Register("CopyRowCommand", typeof(ICommand), typeof(DataGridControl), new PropertyMetadata(default(ICommand)));
        public ICommand CopyRowCommand
        {
            get { return (ICommand)GetValue(CopyRowCommandProperty); }
            set { SetValue(CopyRowCommandProperty, value); }
        }

        public static readonly DependencyProperty PasteRowCommandProperty =
            DependencyProperty.Register("PasteRowCommand", typeof(ICommand), typeof(DataGridControl), new PropertyMetadata(default(ICommand)));
        public ICommand PasteRowCommand
        {
            get { return (ICommand)GetValue(PasteRowCommandProperty); }
            set { SetValue(PasteRowCommandProperty, value); }
        }

        /// <summary>
        /// The cell commands are passed the AbstractItemViewModel read from the cell's bound
        /// property, not the row item.
        /// </summary>
        public static readonly DependencyProperty CopyCellCommandProperty =
            DependencyProperty.Register("CopyCellCommand", typeof(ICommand), typeof(DataGridControl), new PropertyMetadata(default(ICommand)));
        public ICommand CopyCellCommand
        {
            get { return (ICommand)GetValue(CopyCellCommandProperty); }
            set { SetValue(CopyCellCommandProperty, value); }
        }

        public static readonly DependencyProperty PasteCellCommandProperty =
            DependencyProperty.Register("PasteCellCommand", typeof(ICommand), typeof(DataGridControl), new PropertyMetadata(default(ICommand)));
        public ICommand PasteCellCommand
        {
            get { return (ICommand)GetValue(PasteCellCommandProperty); }
            set { SetValue(PasteCellCommandProperty, value); }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // SelectedIndex is -1 when no row item is selected. Only then is the single-cell
            // branch below tried.
            if (this.SelectedIndex >= 0)
            {
                switch (e.Key)
                {
                    case Key.Delete:
                        // Inside a cell in edit mode Delete belongs to the editor's text.
                        if (IsInEditingCell(e.OriginalSource as DependencyObject))
                        {
                            // Handled stays false here, so base.OnPreviewKeyDown at the end still
                            // runs and the editor receives the key.
                            break;
                        }
                        if (RemoveRowCommand?.CanExecute(this.SelectedItem) == true)
                        {
                            RemoveRowCommand.Execute(this.SelectedItem);
                        }
                        // The key is marked handled even when the command is missing or refuses,
                        // so the DataGrid never applies its own Delete handling to a selected row.
                        e.Handled = true;
                        break;

                    case Key.C:
                        // This is a bitwise test, so Ctrl combined with other modifiers also
                        // matches. For example, Ctrl+Shift+C still copies the row.
                        if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                        {
                            if (CopyRowCommand?.CanExecute(this.SelectedItem) == true)
                            {
                                CopyRowCommand.Execute(this.SelectedItem);
                            }
                            // Handled is set only when Ctrl is down. A plain C or V falls through
                            // to the base grid.
                            e.Handled = true;
                        }
                        break;

                    case Key.V:
                        if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                        {
                            if (PasteRowCommand?.CanExecute(this.SelectedItem) == true)
                            {
                                PasteRowCommand.Execute(this.SelectedItem);
                            }
                            e.Handled = true;
                        }
                        break;
                }
            }
            else
            {
                // Selections of zero cells or of several cells get only the default grid
                // behaviour.
                if (SelectedCells.Count == 1)
                {
                    if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        // The cast succeeds only when the event's original source is the
                        // DataGridCell itself. If the source is an element inside the cell, cell
                        // is null and the key is left to the base grid.
                        var cell = e.OriginalSource as DataGridCell;
                        if (cell != null && !cell.IsEditing)
                        {
                            var currentCell = SelectedCells[0];
                            // Only cells in a DataGridBoundTemplateColumn whose Binding is a
                            // Binding can take part. Other columns skip cell copy and paste.
                            var templateColumn = currentCell.Column as DataGridBoundTemplateColumn;
                            if (templateColumn != null)
                            {
                                var Binding = templateColumn.Binding as Binding;
                                if (Binding != null)
                                {
                                    var bindingPropertyPath = Binding.Path.Path;
                                    if (bindingPropertyPath != null)
                                    {
                                        // The path is looked up as one property name on the row
                                        // item. A path such as "Title" resolves, but a dotted path
                                        // such as "A.B" matches no property name, so GetProperty
                                        // returns null and nothing happens.
                                        PropertyInfo property = currentCell.Item.GetType().GetProperty(bindingPropertyPath);
                                        if (property != null)
                                        {
                                            // If the property's value is not an
                                            // AbstractItemViewModel, the key is not handled and
                                            // goes to the base grid.
                                            AbstractItemViewModel viewModel = property.GetValue(currentCell.Item, null) as AbstractItemViewModel;
                                            if (viewModel != null)
                                            {
                                                switch (e.Key)
                                                {
                                                    case Key.C:
                                                        if (CopyCellCommand?.CanExecute(viewModel) == true)
                                                        {
                                                            CopyCellCommand.Execute(viewModel);
                                                        }
                                                        e.Handled = true;
                                                        break;

                                                    case Key.V:
                                                        if (PasteCellCommand?.CanExecute(viewModel) == true)
                                                        {
                                                            PasteCellCommand.Execute(viewModel);
                                                        }
                                                        e.Handled = true;
                                                        break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Calling base only for unhandled keys stops the DataGrid from also acting on
            // shortcuts already routed to commands.
            if (!e.Handled)
            {
                base.OnPreviewKeyDown(e);
            }
        }

        /// <summary>
        /// Walks up from element to the nearest DataGridCell. A Visual uses its visual parent; any
        /// other element, such as text content inside a TextBlock, uses its logical parent. Null
        /// input, or reaching the top without finding a cell, returns false.
        /// </summary>
        private static bool IsInEditingCell(DependencyObject element)
        {
            while (element != null && !(element is DataGridCell))
            {
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            var cell = element as DataGridCell;
            return cell != null && cell.IsEditing;
        }
    }
}
