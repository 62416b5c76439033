/*
 * Shows a changelist in a modal edit dialog, with the caller's Changelist object as the binding
 * source for the markup. Save reports a true dialog result and Cancel reports false.
 */
using System.Windows;
using BelraLor.VersionControl;

namespace VCPlugin.Panel.Presentation.Windows
{
    public partial class VCEditPendingChangelistWindow: Window
    {
        //----------------------------------------------------------
        public Changelist Changelist { get; }

        //----------------------------------------------------------
        public VCEditPendingChangelistWindow(Changelist changelist)
        {
            Changelist = changelist;
            // Not a copy: the window holds the caller's own Changelist.
            DataContext = Changelist;
            
            InitializeComponent();
        }

        //----------------------------------------------------------
        private void SaveClick(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns true to the caller; setting DialogResult only works on a window
            // opened with ShowDialog.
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
