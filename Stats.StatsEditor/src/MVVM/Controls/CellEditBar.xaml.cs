/*
 * Hosts the editing bar for a grid cell and gives its editors shared keyboard behaviour through
 * KeyUpHandler. On Return the sender's bound value is pushed to its binding source, committing the
 * edit; on Escape the value is re-read from the source, discarding the edit. Each listed editor
 * type is matched by an as-cast, so lines for other types, and editors with no binding on that
 * property, do nothing. Both keys end by taking focus away from the editor through DropFocus.
 */
using Xceed.Wpf.Toolkit;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Stats.StatsEditor.MVVM.Controls
{
	/// <summary>
	/// Interaction logic for CellEditBar.xaml
	/// </summary>
	public partial class CellEditBar : UserControl
	{
		public CellEditBar()
		{
			this.InitializeComponent();
		}

        /// <summary>
        /// Clears the focused element of the focus scope that holds elem and then clears keyboard
        /// focus, so the editor loses both logical and keyboard focus; a null elem, as when the
        /// sender is not a DependencyObject, leaves focus alone.
        /// </summary>
        private void DropFocus(DependencyObject elem)
        {
            if (elem != null)
            {
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(elem), null);
                Keyboard.ClearFocus();
            }
        }

        /// <summary>
        /// Keys other than Return and Escape fall through with no effect, so ordinary typing is
        /// left to the editor.
        /// </summary>
        public void KeyUpHandler(object sender, KeyEventArgs args)
        {
            if (args.Key == Key.Return)
            {
                (sender as DataGridComboBox)?.GetBindingExpression(Selector.SelectedItemProperty)?.UpdateSource();
                (sender as AutoCompleteTextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                (sender as RootTemplateSelectorDropDown)?.GetBindingExpression(RootTemplateSelectorDropDown.SelectedGuidProperty)?.UpdateSource(); 
                (sender as AutoSelectTextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                (sender as IntegerUpDown)?.GetBindingExpression(Xceed.Wpf.Toolkit.Primitives.UpDownBase<int?>.ValueProperty)?.UpdateSource();
                (sender as DoubleUpDown)?.GetBindingExpression(Xceed.Wpf.Toolkit.Primitives.UpDownBase<double?>.ValueProperty)?.UpdateSource();
                (sender as StatSelectorDropDown)?.GetBindingExpression(StatSelectorDropDown.SelectedStatProperty)?.UpdateSource();
                (sender as ColorPicker)?.GetBindingExpression(ColorPicker.SelectedColorProperty)?.UpdateSource();
                (sender as EnumerationListControl)?.GetBindingExpression(Xceed.Wpf.Toolkit.Primitives.Selector.SelectedValueProperty)?.UpdateSource();

                // Dropping focus after the value has been written ends the edit and leaves the bar
                // with no focused editor.
                DropFocus(sender as DependencyObject);
            }
            else if (args.Key == Key.Escape)
            {
                (sender as DataGridComboBox)?.GetBindingExpression(Selector.SelectedItemProperty)?.UpdateTarget();
                (sender as AutoCompleteTextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateTarget();
                (sender as RootTemplateSelectorDropDown)?.GetBindingExpression(RootTemplateSelectorDropDown.SelectedGuidProperty)?.UpdateTarget(); 
                (sender as AutoSelectTextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateTarget();
                (sender as IntegerUpDown)?.GetBindingExpression(Xceed.Wpf.Toolkit.Primitives.UpDownBase<int?>.ValueProperty)?.UpdateTarget();
                (sender as DoubleUpDown)?.GetBindingExpression(Xceed.Wpf.Toolkit.Primitives.UpDownBase<double?>.ValueProperty)?.UpdateTarget();
                (sender as StatSelectorDropDown)?.GetBindingExpression(StatSelectorDropDown.SelectedStatProperty)?.UpdateTarget();
                (sender as ColorPicker)?.GetBindingExpression(ColorPicker.SelectedColorProperty)?.UpdateTarget();
                (sender as EnumerationListControl)?.GetBindingExpression(Xceed.Wpf.Toolkit.Primitives.Selector.SelectedValueProperty)?.UpdateTarget();

                // The target is restored before focus is cleared, because a binding that writes
                // its source on lost focus would otherwise push the discarded edit back first.
                DropFocus(sender as DependencyObject);
            }
        }
	}
}
