/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Journal.JournalEditor.MVVM.Controls.Filters
{
    public partial class JournalDGBooleanFilterControl : UserControl
    {
        public JournalDGBooleanFilterControl()
        {
            InitializeComponent();
        }
    }
}
