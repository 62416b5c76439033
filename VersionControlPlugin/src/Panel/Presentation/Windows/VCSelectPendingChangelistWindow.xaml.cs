/*
 * Fills m_Changelists with a "new" placeholder followed by copies of the owner's entries, and
 * keeps m_Description in step with the selection. OK turns the selection and the typed text into
 * EditingChangelist and closes with a true DialogResult. Cancel closes with false and leaves
 * EditingChangelist null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BelraLor.VersionControl;
using VCPlugin.Panel.MVVM.Pending;

namespace VCPlugin.Panel.Presentation.Windows
{
    /// <summary>
    /// Picks the pending changelist that files move to: one of the owner's changelists, or "new"
    /// (the invalid id) with a description for a changelist still to be created.
    /// </summary>
    public partial class VCSelectPendingChangelistWindow : Window
    {
        //----------------------------------------------------------
        public Changelist EditingChangelist { get; private set; }

        //----------------------------------------------------------
        public VCSelectPendingChangelistWindow(VCChangelistContainer owner)
        {
            InitializeComponent();

            // The placeholder goes first and SelectedIndex 0 selects it, so the window opens on
            // creating a new changelist.
            List<Changelist> changelists = new List<Changelist> { new Changelist(Changelist.s_ChangelistIdInvalid) { IsPending = true } };
            // These are new Changelist objects built from the view models, so nothing typed here
            // reaches the panel's entries.
            changelists.AddRange(owner.Items.Select(item => new Changelist(item.ChangelistId.Change) { Description = item.Description, Client = item.Client, User = item.User, IsPending = true }));
            m_Changelists.ItemsSource = changelists;
            m_Changelists.SelectedIndex = 0;
        }

        //----------------------------------------------------------
        private void OnChangelistSelected(object sender, SelectionChangedEventArgs e)
        {
            Changelist changelist = m_Changelists.SelectedItem as Changelist;
            m_Description.Text = changelist != null ? changelist.Description : string.Empty;
            // The default changelist has no description to change.
            m_Description.IsEnabled = changelist == null || changelist.ChangelistId != Changelist.s_ChangelistIdDefault;
        }

        //----------------------------------------------------------
        private void OkClick(object sender, RoutedEventArgs e)
        {
            Changelist changelist = m_Changelists.SelectedItem as Changelist;
            // With nothing selected, or with the placeholder and a blank description, the window
            // stays open. An existing changelist is accepted with any text.
            if (changelist == null || (changelist.ChangelistId == Changelist.s_ChangelistIdInvalid && string.IsNullOrWhiteSpace(m_Description.Text)))
            {
                return;
            }

            // Only the id, the typed text and IsPending carry over; the Client and User copied
            // into the list are not passed on.
            EditingChangelist = new Changelist(changelist.ChangelistId) { Description = m_Description.Text, IsPending = true };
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
