/*
 * Filtered combo box for grid editing. It skips text-change handling when the edited text equals
 * SourceText, so putting the source value back into the box does not start filtering; any other
 * text goes on to the base handler.
 */
using System.Windows;
using System.Windows.Controls;
using BelraLor.Controls;

namespace Stats.StatsEditor.MVVM.Controls
{
    public sealed class DataGridComboBox : FilteredComboBox
    {
        public static readonly DependencyProperty SourceTextProperty =
           DependencyProperty.Register("SourceText", typeof(string), typeof(DataGridComboBox),
               new PropertyMetadata(null));

        public string SourceText
        {
            get { return (string) GetValue(SourceTextProperty); }
            set { SetValue(SourceTextProperty, value); }
        }

        public DataGridComboBox()
        {
            ignoreFilterTextChanged = false;
        }

        protected override void OnTextChanged(object sender, TextChangedEventArgs args)
        {
            var textbox = args.OriginalSource as TextBox;
            // Only a TextBox source is compared; changes raised from any other source always reach
            // the base handler.
            if (textbox != null && textbox.Text == SourceText)
            {
                return;
            }
            base.OnTextChanged(sender, args);
        }
    }
}
