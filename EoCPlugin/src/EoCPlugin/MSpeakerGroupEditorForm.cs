/*
 * Shows every available speaker group in a check box list and returns the checked display names.
 * Setup fills the list and must run before the form is shown. Groups in the object group
 * collection are checked and cannot be cleared, because the ItemCheck handler turns any change
 * back to Checked.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using AlreRio;

namespace EoCPlugin
{
    /// <summary>
    /// Picks speaker groups from the available ones. The groups that the edited templates are
    /// speakers of stay checked.
    /// </summary>
    public class MSpeakerGroupEditorForm : Form
    {
        private readonly CheckedListBox m_List = new CheckedListBox();
        /// <summary>
        /// Starts as an empty collection so the ItemCheck handler works before Setup supplies the
        /// real one.
        /// </summary>
        private MSpeakerGroupCollection m_ObjectGroups = new MSpeakerGroupCollection();

        public MSpeakerGroupEditorForm()
        {
            Text = "Speaker Groups";
            StartPosition = FormStartPosition.CenterParent;
            m_List.Dock = DockStyle.Fill;
            m_List.CheckOnClick = true;
            m_List.ItemCheck += (s, e) => { if (m_ObjectGroups.Contains((string)m_List.Items[e.Index])) e.NewValue = CheckState.Checked; };
            Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(m_List);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public void Setup(MSpeakerGroupCollection groups, MSpeakerGroupCollection objectGroups)
        {
            m_ObjectGroups = objectGroups;
            m_List.Items.Clear();
            // A null answer from the manager becomes an empty list.
            List<MSpeakerGroup> available = MSpeakerGroupManager.Instance.GetAvailableSpeakerGroups() ?? new List<MSpeakerGroup>();
            foreach (MSpeakerGroup group in available)
                m_List.Items.Add(group.DisplayName, groups.Contains(group.DisplayName) || objectGroups.Contains(group.DisplayName));
        }

        /// <summary>The checked groups.</summary>
        public MSpeakerGroupCollection SpeakerGroupCollection
        {
            get
            {
                MSpeakerGroupCollection groups = new MSpeakerGroupCollection();
                // Items are display name strings, so the result holds names, and it includes the
                // locked object groups.
                foreach (string group in m_List.CheckedItems)
                    groups.Add(group);
                return groups;
            }
        }
    }
}
