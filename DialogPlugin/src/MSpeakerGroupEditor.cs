/*
 * Keeps a working list of speaker groups and mirrors it in the left list box. Assigning Interface
 * reloads the list from the plugin. Picking a row shows that group's name and speakers. Typing in
 * the name box renames the picked group. Add and Remove change the list and rebuild the rows. OK
 * saves through the plugin, and a failed save keeps the form open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AlreRio
{
    /// <summary>
    /// Edits the speaker groups (character groups): their names and the speakers in each; OK
    /// saves them through the plugin interface.
    /// </summary>
    public class MSpeakerGroupEditor : Form
    {
        private readonly ListBox m_Groups;
        private readonly TextBox m_GroupName;
        private readonly ListBox m_Speakers;
        private IDialogPluginInterface m_Interface;
        /// <summary>
        /// The one list every editor action changes; the list box rows are rebuilt from it by
        /// RefreshGroups.
        /// </summary>
        private readonly List<MSpeakerGroup> m_GroupList = new List<MSpeakerGroup>();

        public MSpeakerGroupEditor()
        {
            Text = "Edit Character Groups";
            ClientSize = new Size(520, 380);
            StartPosition = FormStartPosition.CenterParent;
            m_Groups = new ListBox { Location = new Point(8, 8), Size = new Size(220, 300) };
            m_GroupName = new TextBox { Location = new Point(240, 8), Width = 270 };
            m_Speakers = new ListBox { Location = new Point(240, 40), Size = new Size(270, 268) };
            Button addGroup = new Button { Text = "Add group", Location = new Point(8, 314) };
            Button removeGroup = new Button { Text = "Remove group", Location = new Point(89, 314), Width = 90 };
            Button ok = new Button { Text = "OK", Location = new Point(354, 346) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(435, 346) };
            m_Groups.SelectedIndexChanged += (s, e) => ShowGroup();
            m_GroupName.TextChanged += (s, e) => RenameGroup();
            addGroup.Click += (s, e) => AddGroup();
            removeGroup.Click += (s, e) => RemoveGroup();
            ok.Click += (s, e) => Save();
            CancelButton = cancel;
            Controls.AddRange(new Control[] { m_Groups, m_GroupName, m_Speakers, addGroup, removeGroup, ok, cancel });
        }

        public IDialogPluginInterface Interface
        {
            get { return m_Interface; }
            set
            {
                m_Interface = value;
                // The plugin fills the cleared list, so a null interface leaves the editor empty.
                m_GroupList.Clear();
                if (value != null)
                    value.GetAvailableSpeakerGroups(m_GroupList);
                RefreshGroups();
            }
        }

        private void RefreshGroups()
        {
            // Rebuilding the rows drops the current selection.
            m_Groups.Items.Clear();
            foreach (MSpeakerGroup group in m_GroupList)
                m_Groups.Items.Add(group);
        }

        private MSpeakerGroup Selected
        {
            get { return m_Groups.SelectedItem as MSpeakerGroup; }
        }

        private void ShowGroup()
        {
            m_Speakers.Items.Clear();
            MSpeakerGroup group = Selected;
            // Assigning the text fires TextChanged and so RenameGroup, which then finds the name
            // unchanged and does nothing.
            m_GroupName.Text = group != null ? group.DisplayName : "";
            if (group != null)
                foreach (MSpeakerDefinition speaker in group.GetSpeakers())
                    m_Speakers.Items.Add(speaker);
        }

        private void RenameGroup()
        {
            MSpeakerGroup group = Selected;
            // The inequality check keeps the echo from ShowGroup, and the empty text set when
            // nothing is selected, from changing any group.
            if (group != null && group.DisplayName != m_GroupName.Text)
            {
                group.DisplayName = m_GroupName.Text;
                // Putting the same object back at its index makes the list box redraw that row for
                // the new name.
                m_Groups.Items[m_Groups.SelectedIndex] = group;
            }
        }

        private void AddGroup()
        {
            MSpeakerGroup group = new MSpeakerGroup();
            group.UUID = Guid.NewGuid().ToString();
            // The number comes from the list size, not from existing names. With 3 groups,
            // removing one and adding gives "New_Group3" again.
            group.DisplayName = "New_Group" + (m_GroupList.Count + 1);
            m_GroupList.Add(group);
            RefreshGroups();
            // Selecting the new row runs ShowGroup, which fills the name box for editing.
            m_Groups.SelectedItem = group;
        }

        private void RemoveGroup()
        {
            MSpeakerGroup group = Selected;
            if (group != null)
            {
                m_GroupList.Remove(group);
                RefreshGroups();
            }
        }

        private void Save()
        {
            // With no interface nothing is saved, yet the form still closes with OK.
            if (m_Interface != null && !m_Interface.SaveSpeakerGroups(m_GroupList))
            {
                MessageBox.Show(this, "Couldn't save the character groups.", "Error");
                return;
            }
            // Setting DialogResult closes a modally shown form.
            DialogResult = DialogResult.OK;
        }
    }
}
