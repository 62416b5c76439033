/*
 * Multi-select check combo box that reports edits through the EditingCompleted command, which runs
 * when the drop-down closes and after a paste. Ctrl+C copies the selected items' display text
 * joined with semicolons. Ctrl+V reselects the items whose display text appears in the clipboard
 * list. Display text is read by reflection from the property named by DisplayMemberPath on each
 * item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

namespace Stats.StatsEditor.MVVM.Controls
{
    public class EnumerationListControl : CheckComboBox
    {
        public static readonly DependencyProperty EditingCompletedProperty =
            DependencyProperty.Register("EditingCompleted", typeof(ICommand),
                typeof(EnumerationListControl), new PropertyMetadata(null));

        public ICommand EditingCompleted
        {
            get { return (ICommand) GetValue(EditingCompletedProperty); }
            set { SetValue(EditingCompletedProperty, value); }
        }

        public EnumerationListControl() : base()
        {
            KeyDown += OnKeyDown;
        }

        protected override void OnIsDropDownOpenChanged(bool oldValue, bool newValue)
        {
            if (newValue != oldValue)
            {
                if (newValue == false)
                {
                    // Runs only on the change from open to closed, and only if CanExecute accepts
                    // the control as its parameter.
                    if (EditingCompleted?.CanExecute(this) == true)
                    {
                        this.EditingCompleted?.Execute(this);
                    }
                }
            }

            base.OnIsDropDownOpenChanged(oldValue, newValue);
        }

        private void OnKeyDown(object sender, KeyEventArgs eventArgs)
        {
            switch (eventArgs.Key)
            {
                // Either Ctrl key counts. C or V pressed without Ctrl falls through untouched so
                // normal typing still works, and setting Handled stops further processing of the
                // shortcut.
                case Key.C:
                    {
                        // Ctrl-C
                        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        {
                            if (sender is EnumerationListControl)
                            {
                                ((EnumerationListControl)sender).CopyToClipboard();
                            }

                            eventArgs.Handled = true;
                        }
                        break;
                    }

                case Key.V:
                    {
                        // Ctrl-V
                        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        {
                            if (sender is EnumerationListControl)
                            {
                                ((EnumerationListControl)sender).PasteFromClipboard();
                            }

                            eventArgs.Handled = true;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Treats DisplayMemberPath as a plain property name on each item's runtime type. A missing
        /// property yields null, which Join writes as an empty entry. Example: selected items Red
        /// and Blue give "Red;Blue".
        /// </summary>
        private void CopyToClipboard()
        {
            System.Windows.Clipboard.Clear();
            var builder = new List<string>();
            foreach (object values in this.SelectedItems)
            {
                builder.Add(values?.GetType().GetProperty(this.DisplayMemberPath)?.GetValue(values, null)?.ToString());
            }
            System.Windows.Clipboard.SetText(string.Join(";", builder) );

        }
        private void PasteFromClipboard()
        {
            string clipboardText = System.Windows.Clipboard.GetText();
            // Blank or whitespace clipboard text leaves both the selection and the command
            // untouched.
            if (!string.IsNullOrWhiteSpace(clipboardText))
            {

                this.SelectedItems.Clear();
                // Matching is exact and case-sensitive on each piece between semicolons, and
                // spaces are not trimmed, so "Red; Blue" matches Red but not Blue.
                string[] filteredItems = clipboardText.Split(new char[] { ';' });
                foreach (object itemObj in this.Items)
                {
                    if (filteredItems.Contains(itemObj?.GetType().GetProperty(this.DisplayMemberPath)?.GetValue(itemObj, null)?.ToString()))
                    {
                        this.SelectedItems.Add(itemObj);
                    }

                }
                // Runs the command directly, with no CanExecute check, so the new selection is
                // reported even while the drop-down stays closed.
                this.EditingCompleted?.Execute(this);
            }
        }
    }
}
