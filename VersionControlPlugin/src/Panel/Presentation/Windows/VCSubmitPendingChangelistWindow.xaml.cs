/*
 * Shows a changelist in a modal submit dialog, with the caller's Changelist object as the binding
 * source for the markup. Submit reports a true dialog result and Cancel reports false.
 */
using System.Windows;
using BelraLor.VersionControl;

namespace VCPlugin.Panel.Presentation.Windows
{
    public partial class VCSubmitPendingChangelistWindow: Window
    {
        //----------------------------------------------------------
        public Changelist Changelist { get; }

        //----------------------------------------------------------
        public VCSubmitPendingChangelistWindow(Changelist changelist)
        {
            Changelist = changelist;
            // The window binds to the caller's own Changelist object rather than a copy.
            DataContext = Changelist;

            InitializeComponent();
        }

        //----------------------------------------------------------
        private void SubmitClick(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns true; this setter requires the window to have been opened with
            // ShowDialog.
            DialogResult = true;
            Close();
        }
        
        //----------------------------------------------------------
        private void CancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
