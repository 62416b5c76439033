/*
 * Code-behind for a WPF user control defined entirely in XAML; the constructor just calls
 * InitializeComponent to build it.
 */
using System.Windows.Controls;

namespace Journal.JournalEditor.MVVM.Controls.Filters
{
    /// <summary>
    /// Interaction logic for JournalDGStringFilterControl.xaml
    /// </summary>
    public partial class JournalDGStringFilterControl : UserControl
    {
        public JournalDGStringFilterControl()
        {
            this.InitializeComponent();
        }
    }
}
