using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AlreRio
{
    /// <summary>
    /// Edits the speaker slots of a dialog: one entry per slot (the speakers that may fill it),
    /// slots can be added, removed and reordered. Each slot keeps an id, so nodes follow their
    /// slot to its new place (MSpeakerList.RemapSpeakerIndex).
    /// </summary>
    public class MSpeakerEditor : Form
    {
        private readonly FlowLayoutPanel m_Entries;
        private MMainDialogForm m_ParentForm;
        private MSpeakerEntry m_SelectedEntry;
        private int m_NextTempID = 1;

        public MSpeakerEditor()
        {
            Text = "Edit Speakers";
            ClientSize = new Size(460, 400);
            StartPosition = FormStartPosition.CenterParent;
            m_Entries = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.LeftToRight };
            Button add = new Button { Text = "Add" };
            Button remove = new Button { Text = "Remove" };
            Button up = new Button { Text = "Up" };
            Button down = new Button { Text = "Down" };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            add.Click += (s, e) => AddEntry(new MSpeakerList { m_Speakers = new List<MSpeaker>() });
            remove.Click += (s, e) => RemoveSelected();
            up.Click += (s, e) => MoveSelected(-1);
            down.Click += (s, e) => MoveSelected(1);
            buttons.Controls.AddRange(new Control[] { add, remove, up, down, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(m_Entries);
            Controls.Add(buttons);
        }

        /// <summary>Shows the dialog's slots; false when there is no dialog to edit.</summary>
        public bool InitForDialog(IDialog dialog, MMainDialogForm parentForm)
        {
            if (dialog == null || dialog.ReadOnly)
                return false;
            m_ParentForm = parentForm;
            m_Entries.Controls.Clear();
            foreach (MSpeakerList list in dialog.SpeakerList)
            {
                // The dialog's own lists get the ids too, so the remap finds them.
                list.m_TempID = m_NextTempID;
                MSpeakerList copy = new MSpeakerList();
                copy.m_Speakers = new List<MSpeaker>(list.m_Speakers ?? new List<MSpeaker>());
                copy.m_TempID = m_NextTempID++;
                AddEntry(copy, false);
            }
            return true;
        }

        private void AddEntry(MSpeakerList list)
        {
            AddEntry(list, true);
        }

        private void AddEntry(MSpeakerList list, bool newSlot)
        {
            if (newSlot)
                list.m_TempID = m_NextTempID++;
            MSpeakerEntry entry = new MSpeakerEntry();
            entry.ParentDialogForm = m_ParentForm;
            entry.Index = m_Entries.Controls.Count;
            entry.Speakers = list;
            entry.OnSelected += OnEntrySelected;
            m_Entries.Controls.Add(entry);
        }

        private void OnEntrySelected(object sender, EventArgs e)
        {
            foreach (MSpeakerEntry entry in m_Entries.Controls)
                if (entry != sender && entry.Selected)
                    entry.Select(false);
            m_SelectedEntry = (MSpeakerEntry)sender;
        }

        private void RemoveSelected()
        {
            if (m_SelectedEntry == null)
                return;
            m_Entries.Controls.Remove(m_SelectedEntry);
            m_SelectedEntry = null;
            Renumber();
        }

        private void MoveSelected(int offset)
        {
            if (m_SelectedEntry == null)
                return;
            int index = m_Entries.Controls.GetChildIndex(m_SelectedEntry) + offset;
            if (index < 0 || index >= m_Entries.Controls.Count)
                return;
            m_Entries.Controls.SetChildIndex(m_SelectedEntry, index);
            Renumber();
        }

        private void Renumber()
        {
            for (int i = 0; i < m_Entries.Controls.Count; ++i)
                ((MSpeakerEntry)m_Entries.Controls[i]).Index = i;
        }

        /// <summary>The slots in their new order.</summary>
        public void GetSpeakers(List<MSpeakerList> out_speakers)
        {
            foreach (MSpeakerEntry entry in m_Entries.Controls)
                out_speakers.Add(entry.Speakers);
        }

        /// <summary>Removed slots are not replaced by others: their nodes lose the speaker.</summary>
        public Dictionary<MSpeakerList, MSpeakerList> GetReplacedByMap()
        {
            return new Dictionary<MSpeakerList, MSpeakerList>();
        }
    }
}
