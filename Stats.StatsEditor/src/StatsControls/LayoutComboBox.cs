/*
 * Combo box that asks a bound command to load the selected layout when the drop-down closes or
 * Enter is released, passing SelectedItem and skipping the call when the command is null or
 * CanExecute refuses.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;

namespace StatsControls
{
    public class LayoutComboBox : ComboBox
    {
        public static readonly DependencyProperty LoadLayoutCommandProperty = DependencyProperty.Register("LoadLayoutCommand", typeof(ICommand), typeof(LayoutComboBox), new PropertyMetadata(null));

        public ICommand LoadLayoutCommand
        {
            get { return (ICommand)GetValue(LoadLayoutCommandProperty); }
            set { SetValue(LoadLayoutCommandProperty, value); }
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);

            if (LoadLayoutCommand?.CanExecute(SelectedItem) ?? false)
            {
                LoadLayoutCommand.Execute(SelectedItem);
            }
        }

        protected override void OnKeyUp(KeyEventArgs args)
        {
            if (args.Key == Key.Return)
            {
                // When the key comes from an inner TextBox, its selection is collapsed and the
                // caret moved to the end of Text before the command runs.
                var textBox = args.OriginalSource as TextBox;
                if (textBox != null)
                {
                    textBox.SelectionLength = 0;
                    textBox.SelectionStart = Text.Length;
                }
                if (LoadLayoutCommand?.CanExecute(SelectedItem) ?? false)
                {
                    LoadLayoutCommand.Execute(SelectedItem);
                }
            }
            base.OnKeyUp(args);
        }

        /// <summary>
        /// Reads the property named by DisplayMemberPath from the item's runtime type, so a path of
        /// Name gives value.Name; a missing property or null result falls back to ToString, and a
        /// null item gives an empty string.
        /// </summary>
        protected string GetItemText(object value)
        {
            string text = value?.GetType().GetProperty(DisplayMemberPath)?.GetValue(value, null)?.ToString();
            if (text == null)
            {
                text = value?.ToString() ?? string.Empty;
            }
            return text;
        }
    }
}
