using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using Forms = System.Windows.Forms;

namespace EditorFramework.XceedTypeEditors
{
    /// <summary>
    /// Property grid editor that shows the value as text with a "..." button; the button opens a
    /// dialog (by default a text box, read back through T's type converter) and stores the edited
    /// value when the dialog is confirmed.
    /// </summary>
    public abstract class CommonDialogEditor<T> : ITypeEditor
    {
        protected PropertyItem PropertyItem { get; private set; }

        public virtual FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            PropertyItem = propertyItem;

            Button button = new Button { Content = "...", Width = 20, IsEnabled = !propertyItem.IsReadOnly };
            DockPanel.SetDock(button, Dock.Right);
            button.Click += (sender, e) => Edit(propertyItem);

            TextBlock text = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
            text.SetBinding(TextBlock.TextProperty, new Binding("Value") { Source = propertyItem, Mode = BindingMode.OneWay });

            DockPanel panel = new DockPanel();
            panel.Children.Add(button);
            panel.Children.Add(text);
            return panel;
        }

        private void Edit(PropertyItem propertyItem)
        {
            T currentValue = propertyItem.Value is T ? (T)propertyItem.Value : default(T);
            T newValue;
            if (EditValue(currentValue, out newValue))
            {
                propertyItem.Value = newValue;
            }
        }

        /// <summary>
        /// Shows the value as text in a dialog. Returns false when the dialog is cancelled or the
        /// text does not convert back to T.
        /// </summary>
        protected virtual bool EditValue(T currentValue, out T newValue)
        {
            newValue = currentValue;
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
            string text = currentValue == null ? string.Empty : converter.ConvertToString(currentValue);

            using (Forms.Form form = new Forms.Form { Text = typeof(T).Name, Width = 400, Height = 300, StartPosition = Forms.FormStartPosition.CenterParent })
            {
                Forms.TextBox textBox = new Forms.TextBox { Multiline = true, Dock = Forms.DockStyle.Fill, Text = text, ScrollBars = Forms.ScrollBars.Both };
                Forms.Button ok = new Forms.Button { Text = "OK", DialogResult = Forms.DialogResult.OK, Dock = Forms.DockStyle.Right };
                Forms.Button cancel = new Forms.Button { Text = "Cancel", DialogResult = Forms.DialogResult.Cancel, Dock = Forms.DockStyle.Right };
                Forms.Panel buttons = new Forms.Panel { Dock = Forms.DockStyle.Bottom, Height = 28 };
                buttons.Controls.Add(ok);
                buttons.Controls.Add(cancel);
                form.Controls.Add(textBox);
                form.Controls.Add(buttons);
                form.AcceptButton = ok;
                form.CancelButton = cancel;

                if (form.ShowDialog() != Forms.DialogResult.OK || !converter.CanConvertFrom(typeof(string)))
                {
                    return false;
                }
                newValue = (T)converter.ConvertFromString(textBox.Text);
                return true;
            }
        }
    }
}
