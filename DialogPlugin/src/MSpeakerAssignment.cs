/*
 * Runs a modal picker in which speakers move between a sorted available list and a sorted active
 * list, by the arrow buttons or by double-clicking an item. InitForSpeakerSet must run before the
 * form is shown. It stores the full speaker pool that the filter box later rebuilds the available
 * list from, and it fills both lists. After ShowDialog returns OK, the caller reads SpeakerSet to
 * get the active speakers as a new MSpeakerList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AlreRio
{
    public partial class MSpeakerAssignment : Form
    {
        /// <summary>
        /// Full speaker pool passed to InitForSpeakerSet; it stays null until then, and the filter
        /// handler iterates over it.
        /// </summary>
        private List<MSpeaker> m_SpeakerList;

        public MSpeakerAssignment()
        {
            InitializeComponent();
        }

        private void m_AvailableSpeakers_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The add button is enabled only while at least one available item is selected.
            if (m_AvailableSpeakers.SelectedIndices.Count > 0)
            {
                m_AddSpeakers.Enabled = true;
            }
            else
            {
                m_AddSpeakers.Enabled = false;
            }
        }

        private void m_ActiveSpeakers_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_ActiveSpeakers.SelectedIndices.Count > 0)
            {
                m_RemoveSpeakers.Enabled = true;
            }
            else
            {
                m_RemoveSpeakers.Enabled = false;
            }
        }

        private void m_AddSpeakers_Click(object sender, EventArgs e)
        {
            if (m_AvailableSpeakers.SelectedItems.Count > 0)
            {
                this.SuspendLayout();

                // Walks the selection from its end, because each Remove below also drops the item
                // from SelectedItems. With three items selected, i goes 2, 1, 0, and each index is
                // still valid when it is read.
                for (int i = m_AvailableSpeakers.SelectedItems.Count - 1; i >= 0; --i)
                {
                    MSpeaker selectedSpeaker = (MSpeaker)m_AvailableSpeakers.SelectedItems[i];
                    m_ActiveSpeakers.Items.Add(selectedSpeaker);
                    m_AvailableSpeakers.Items.Remove(selectedSpeaker);
                }

                this.ResumeLayout();
            }
        }

        private void m_RemoveSpeakers_Click(object sender, EventArgs e)
        {
            if (m_ActiveSpeakers.SelectedItems.Count > 0)
            {
                this.SuspendLayout();

                // Same backward walk as the add handler, moving items the other way.
                for (int i = m_ActiveSpeakers.SelectedItems.Count - 1; i >= 0; --i)
                {
                    MSpeaker selectedSpeaker = (MSpeaker)m_ActiveSpeakers.SelectedItems[i];
                    m_AvailableSpeakers.Items.Add(selectedSpeaker);
                    m_ActiveSpeakers.Items.Remove(selectedSpeaker);
                }

                this.ResumeLayout();
            }
        }

        private void m_OK_Click(object sender, EventArgs e)
        {
            // ShowDialog returns this value to the caller, and MSpeakerEntry applies the new set
            // only on OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void m_Cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        public void InitForSpeakerSet(List<MSpeaker> speakerList, MSpeakerList speakerSet)
        {
            m_SpeakerList = speakerList;
            this.SuspendLayout();

            List<MSpeaker> leftoverSpeakers = new List<MSpeaker>();
            leftoverSpeakers.AddRange(speakerList);

            // Only speakers with a non-blank ID are shown as active, and each one is removed from
            // the leftover copy so it is not also listed as available. A blank-ID entry in the set
            // is not shown as active.
            foreach (MSpeaker speaker in speakerSet.m_Speakers)
            {
                if (!string.IsNullOrWhiteSpace(speaker.m_ID))
                {
                    m_ActiveSpeakers.Items.Add(speaker);
                    leftoverSpeakers.Remove(speaker);
                }
            }

            // Only the available list is cleared here; the active list keeps whatever it already
            // held.
            m_AvailableSpeakers.Items.Clear();

            foreach (MSpeaker speaker in leftoverSpeakers)
            {
                m_AvailableSpeakers.Items.Add(speaker);
            }

            this.ResumeLayout();
        }

        public MSpeakerList SpeakerSet
        {
            get
            {
                MSpeakerList speakerList = new MSpeakerList();
                // The slot index starts at -1; MSpeakerEntry.Speakers overwrites it with the
                // slot's own index when the result is assigned.
                speakerList.m_SpeakerSlotIndex = -1;
                speakerList.m_Speakers = new List<MSpeaker>();

                foreach (MSpeaker speaker in m_ActiveSpeakers.Items)
                {
                    speakerList.m_Speakers.Add(speaker);
                }

                return speakerList;
            }
        }

        private void m_Filter_TextChanged(object sender, EventArgs e)
        {
            // Matching ignores case by upper-casing both sides, and surrounding spaces are
            // trimmed. For example, typing " ab " gives "AB", which keeps a speaker named "Gabe"
            // (substring match) or one whose ID is "ab" (whole-ID match), but not one whose ID is
            // "abc" unless its name contains "ab".
            string filterString = m_Filter.Text.Trim().ToUpper();
            List<MSpeaker> candidateSpeakers = new List<MSpeaker>();
            bool bEmptyFilter = filterString.Length == 0;

            foreach (MSpeaker speaker in m_SpeakerList)
            {
                // Either the filter is empty, or the display name contains the filter string, or the ID equals the filter string
                if (bEmptyFilter || speaker.m_DisplayName.ToUpper().Contains(filterString) || speaker.m_ID.ToUpper().Equals(filterString))
                {
                    candidateSpeakers.Add(speaker);
                }
            }

            // Speakers that are already active are taken out so that no speaker is listed on both
            // sides. An empty filter therefore restores every pool speaker that is not active.
            foreach (MSpeaker activeSpeaker in m_ActiveSpeakers.Items)
            {
                candidateSpeakers.Remove(activeSpeaker);
            }

            this.SuspendLayout();
            m_AvailableSpeakers.Items.Clear();

            foreach (MSpeaker speaker in candidateSpeakers)
            {
                m_AvailableSpeakers.Items.Add(speaker);
            }

            this.ResumeLayout();
        }

        private void m_AvailableSpeakers_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            System.Drawing.Point mouseLocation = e.Location;
            // IndexFromPoint yields NoMatches when the double-click lands on empty space below the
            // last item, and in that case nothing moves.
            int index = m_AvailableSpeakers.IndexFromPoint(mouseLocation);

            if (index != ListBox.NoMatches)
            {
                this.SuspendLayout();

                MSpeaker selectedSpeaker = (MSpeaker)m_AvailableSpeakers.Items[index];
                m_ActiveSpeakers.Items.Add(selectedSpeaker);
                m_AvailableSpeakers.Items.Remove(selectedSpeaker);

                this.ResumeLayout();
            }
        }

        private void m_ActiveSpeakers_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            System.Drawing.Point mouseLocation = e.Location;
            int index = m_ActiveSpeakers.IndexFromPoint(mouseLocation);

            if (index != ListBox.NoMatches)
            {
                this.SuspendLayout();

                MSpeaker selectedSpeaker = (MSpeaker)m_ActiveSpeakers.Items[index];
                m_AvailableSpeakers.Items.Add(selectedSpeaker);
                m_ActiveSpeakers.Items.Remove(selectedSpeaker);

                this.ResumeLayout();
            }
        }
    }
}
