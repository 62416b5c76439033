/*
 * A one-row editor for a single "looks at" pair, in which one speaker combo picks the source and a
 * second combo picks the speaker it looks at. Both combos hold the same MSpeakerList objects from
 * Speakers, but picking a source rebuilds the destination list without that speaker. LookAt reads
 * the pair back as slot indices and writes it as list positions. While the setter runs, the shared
 * m_UpdatingLookAt flag keeps the selection handlers from raising ContentsUpdated. Delete only
 * raises RemoveRequested and leaves removal to the listener.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using AlreRio;

#endregion

namespace EoCPlugin
{
    public class MLookAtPanel : UserControl
    {
        #region Public Events

        public event EventHandler RemoveRequested;
        public event EventHandler ContentsUpdated;

        #endregion

        #region Public Methods

        /// <summary>
        /// Write-only: fills both combos with the same speaker objects in the same order, so any
        /// current selection and destination filtering are dropped.
        /// </summary>
        public List<MSpeakerList> Speakers
        {
            set
            {
                SuspendLayout();

                m_Speakers.Items.Clear();
                m_LookAtDestinations.Items.Clear();

                foreach (MSpeakerList speaker in value)
                {
                    m_Speakers.Items.Add(speaker);
                    m_LookAtDestinations.Items.Add(speaker);
                }

                ResumeLayout();
            }
        }

        public MLookAt LookAt
        {
            // Yields -1 for both ends unless both combos have a selection, so a half-filled pair
            // never reports one side alone.
            get
            {
                MLookAt lookAt = new MLookAt();
                lookAt.m_Source = -1;
                lookAt.m_Target = -1;

                if (m_Speakers.SelectedItem != null && m_LookAtDestinations.SelectedItem != null)
                {
                    lookAt.m_Source = ((MSpeakerList)m_Speakers.SelectedItem).m_SpeakerSlotIndex;
                    lookAt.m_Target = ((MSpeakerList)m_LookAtDestinations.SelectedItem).m_SpeakerSlotIndex;
                }

                return lookAt;
            }

            // Treats m_Target and m_Source as positions in the combos, not as slot indices. Any
            // value past the end, or -1, clears that combo.
            set
            {
                // Raised before any selection changes so that every nested SelectedIndexChanged
                // sees it and stays silent; it is cleared only at the end.
                m_UpdatingLookAt = true;

                // Clearing the source first restores the full destination list, so the target
                // index matches the speaker order.
                m_Speakers.SelectedIndex = -1;

                if (m_LookAtDestinations.Items.Count > value.m_Target)
                {
                    m_LookAtDestinations.SelectedIndex = value.m_Target;
                }
                else
                {
                    m_LookAtDestinations.SelectedIndex = -1;
                }

                // The source is set last, so its handler drops it from the destinations and keeps
                // the target chosen above, unless they are the same speaker.
                if (m_Speakers.Items.Count > value.m_Source)
                {
                    m_Speakers.SelectedIndex = value.m_Source;
                }
                else
                {
                    m_Speakers.SelectedIndex = -1;
                }

                m_UpdatingLookAt = false;
            }
        }

        #endregion

        #region Public Constructors
        /// <summary>
        /// If InitializeComponent throws, the partly built control is disposed before the exception
        /// is rethrown.
        /// </summary>
        public MLookAtPanel()
        {
            try
            {
                InitializeComponent();

                m_UpdatingLookAt = false;
            }
            catch
            {
                Dispose(true);
                throw;
            }
        }

        #endregion


        #region Protected Methods

        /// <summary>
        /// When disposing, the call resolves to the private parameterless overload below, which
        /// disposes only the components container; base.Dispose runs in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #endregion

        #region Private Fields

        private Container components;
        /// <summary>
        /// True while the panel itself is changing selections, which suppresses ContentsUpdated
        /// from both combo handlers.
        /// </summary>
        private bool m_UpdatingLookAt;
        private System.Windows.Forms.ComboBox m_Speakers;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox m_LookAtDestinations;
        private System.Windows.Forms.Button m_Delete;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

        #endregion

        #region Private Methods

        private void Dispose()
        {
            Container lcomponents = components;

            if (lcomponents != null)
            {
                lcomponents.Dispose();
            }
        }

        private void InitializeComponent()
        {
            this.m_Speakers = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_LookAtDestinations = new System.Windows.Forms.ComboBox();
            this.m_Delete = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();

            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_Speakers
            // 
            this.m_Speakers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Speakers.FormattingEnabled = true;
            this.m_Speakers.Location = new System.Drawing.Point(3, 3);
            this.m_Speakers.Name = "m_Speakers";
            this.m_Speakers.Size = new System.Drawing.Size(223, 21);
            this.m_Speakers.TabIndex = 0;
            this.m_Speakers.SelectedIndexChanged += new System.EventHandler(this.m_Speakers_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(232, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 31);
            this.label1.TabIndex = 1;
            this.label1.Text = "looks at";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_LookAtDestinations
            // 
            this.m_LookAtDestinations.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_LookAtDestinations.FormattingEnabled = true;
            this.m_LookAtDestinations.Location = new System.Drawing.Point(282, 3);
            this.m_LookAtDestinations.Name = "m_LookAtDestinations";
            this.m_LookAtDestinations.Size = new System.Drawing.Size(223, 21);
            this.m_LookAtDestinations.TabIndex = 2;
            this.m_LookAtDestinations.SelectedIndexChanged += new System.EventHandler(this.m_LookAtDestinations_SelectedIndexChanged);
            // 
            // m_Delete
            // 
            this.m_Delete.Location = new System.Drawing.Point(511, 3);
            this.m_Delete.Name = "m_Delete";
            this.m_Delete.Size = new System.Drawing.Size(55, 23);
            this.m_Delete.TabIndex = 3;
            this.m_Delete.Text = "Delete";
            this.m_Delete.UseVisualStyleBackColor = true;
            this.m_Delete.Click += new System.EventHandler(this.m_Delete_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 61F));
            this.tableLayoutPanel1.Controls.Add(this.m_Speakers, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_LookAtDestinations, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.label1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_Delete, 3, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(569, 31);
            this.tableLayoutPanel1.TabIndex = 4;
            // 
            // MLookAtPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "MLookAtPanel";
            this.Size = new System.Drawing.Size(575, 37);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }


        /// <summary>
        /// Raises ContentsUpdated only for changes that do not come from the LookAt setter or the
        /// source handler's rebuild.
        /// </summary>
        private void m_LookAtDestinations_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_UpdatingLookAt)
            {
                if (ContentsUpdated != null)
                {
                    ContentsUpdated(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Rebuilds the destinations as all speakers except the chosen source. Example: with
        /// speakers A, B, C and destination B, choosing B as source leaves A, C with no destination
        /// selected, while choosing A keeps B.
        /// </summary>
        private void m_Speakers_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Saves the caller's flag so that a call nested inside the LookAt setter does not
            // clear the flag early or raise an event.
            bool updatingLookAt = m_UpdatingLookAt;

            this.SuspendLayout();

            if (!updatingLookAt)
            {
                m_UpdatingLookAt = true;
            }

            // Taken before Clear, which would otherwise lose the selection.
            MSpeakerList curDest = (MSpeakerList)m_LookAtDestinations.SelectedItem;

            m_LookAtDestinations.Items.Clear();

            foreach (MSpeakerList item in m_Speakers.Items)
            {
                m_LookAtDestinations.Items.Add(item);
            }

            if (m_Speakers.SelectedItem != null)
            {
                m_LookAtDestinations.Items.Remove(m_Speakers.SelectedItem);
            }

            if (curDest != null && !curDest.Equals(m_Speakers.SelectedItem))
            {
                m_LookAtDestinations.SelectedItem = curDest;
            }
            else
            {
                // SelectedIndex alone can leave stale text in an editable combo, so the item and
                // text are cleared as well.
                m_LookAtDestinations.SelectedIndex = -1;
                m_LookAtDestinations.SelectedItem = null;
                m_LookAtDestinations.ResetText();
            }

            this.ResumeLayout();

            // Only a user-driven change raises exactly one ContentsUpdated here, after the flag is
            // cleared and the rebuild has finished.
            if (!updatingLookAt)
            {
                m_UpdatingLookAt = false;
                if (ContentsUpdated != null)
                {
                    ContentsUpdated(this, new EventArgs());
                }
            }
        }

        private void m_Delete_Click(object sender, EventArgs e)
        {
            if (RemoveRequested != null)
            {
                RemoveRequested(this, new EventArgs());
            }
        }

        #endregion
    }
}
