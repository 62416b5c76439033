/*
 * Shows one numbered speaker slot: a label with its 1-based number, a read-only box with the
 * slot's speaker text, and an Edit button that opens MSpeakerAssignment and stores the confirmed
 * result. Clicking anywhere in the control gives it focus, which marks it selected, darkens its
 * background and raises OnSelected. ParentDialogForm must be set before Edit is clicked, because
 * the click handler asks it for the available speakers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AlreRio
{
    public partial class MSpeakerEntry : UserControl
    {
        private int m_Index;
        private bool m_Selected;
        private MSpeakerList m_SpeakerListObject;

        public event EventHandler OnSelected;

        private MMainDialogForm m_ParentDialogForm;
        public MMainDialogForm ParentDialogForm
        {
            set
            {
                m_ParentDialogForm = value;
            }
        }

        public MSpeakerEntry()
        {
            InitializeComponent();

            m_Index = -1;
            m_Selected = false;
            m_SpeakerListObject = null;
        }

        /// <summary>
        /// Setting the index also writes it into the current list's slot index, so the two stay
        /// equal. The label is 1-based, so index 2 shows "3.".
        /// </summary>
        public int Index
        {
            set 
            {
                m_Index = value;

                MSpeakerList speakers = m_SpeakerListObject;
                if (speakers != null)
                {
                    speakers.m_SpeakerSlotIndex = value;
                }

                m_IndexLabel.Text = (value + 1) + ".";
            }

            get
            {
                return m_Index;
            }
        }

        public MSpeakerList Speakers
        {
            set
            {
                m_SpeakerListObject = value;
                // The slot index is stamped before ToString is called because the prefix to strip
                // is built from it: at index 0 the code drops the first three characters, "1. ",
                // so the list text is expected to begin with that prefix. A null value fails at
                // this line.
                m_SpeakerListObject.m_SpeakerSlotIndex = Index;
                string speakerList = value.ToString();

                if (!string.IsNullOrWhiteSpace(speakerList))
                {
                    string prefix = m_SpeakerListObject.m_SpeakerSlotIndex + 1 + ". ";
                    speakerList = speakerList.Substring(prefix.Length);
                }

                m_SpeakerList.Text = speakerList;
            }

            get
            {
                return m_SpeakerListObject;
            }
        }

        public bool Selected
        {
            get { return m_Selected; }
        }

        protected override void WndProc(ref Message m) 
        {
            const int WM_PARENTNOTIFY = 0x210;
            const int WM_LBUTTONDOWN = 0x201;

            // WM_PARENTNOTIFY carries a child's mouse message in the low word of WParam. This
            // catches clicks on the label, text box or button and focuses the control, which
            // raises Enter and selects it.
            if (m.Msg == WM_PARENTNOTIFY && (ushort)m.WParam == WM_LBUTTONDOWN)
            {
                this.Focus();
            }

            base.WndProc(ref m);
        }

        public void Select(bool b)
        {
            m_Selected = b;

            // Only selecting raises OnSelected; deselecting just restores the normal background.
            // Refresh repaints at once.
            if (b)
            {
                System.Drawing.Color controlDarkColor = System.Drawing.SystemColors.ControlDark;
                this.BackColor = controlDarkColor;
                EventHandler handler = this.OnSelected;
                if (handler != null)
                {
                    handler(this, new System.EventArgs());
                }
            }
            else
            {
                System.Drawing.Color controlColor = System.Drawing.SystemColors.Control;
                this.BackColor = controlColor;
            }

            this.Refresh();
        }

        private void MSpeakerEntry_Enter(object sender, EventArgs e)
        {
            this.Select(true);
        }

        private void m_EditSpeakerList_Click(object sender, EventArgs e)
        {
            MSpeakerAssignment speakerAssignmentForm = new MSpeakerAssignment();

            List<MSpeaker> availableSpeakers = new List<MSpeaker>();
            m_ParentDialogForm.Interface.GetAvailableSpeakerList(availableSpeakers);

            speakerAssignmentForm.InitForSpeakerSet(availableSpeakers, this.Speakers);

            if (speakerAssignmentForm.ShowDialog() == DialogResult.OK)
            {
                // The temporary ID of the current list is carried over because SpeakerSet returns
                // a fresh list. With no current list, the new one gets -1.
                int tempID;

                MSpeakerList speakerList = m_SpeakerListObject;
                if (speakerList != null)
                {
                    tempID = speakerList.m_TempID;
                }
                else
                {
                    tempID = -1;
                }

                this.Speakers = speakerAssignmentForm.SpeakerSet;
                m_SpeakerListObject.m_TempID = tempID;

                this.Invalidate();
            }
        }
    }
}
