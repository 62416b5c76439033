/*
 * Keeps a translated string's speakers as a list that is read from, and written back to,
 * ';'-separated text. The dialog lists the available speakers as check boxes and ticks those
 * already in the current list. GetData returns the ticked speakers in the order of the available
 * list, so speakers that are not available are dropped.
 */
using System;
using System.Collections.Generic;

namespace DortaLor
{
    /// <summary>
    /// The speakers of a translated string, written as names separated by ';'.
    /// </summary>
    public class MSpeakerList : List<string>
    {
        public MSpeakerList()
        {
        }

        public MSpeakerList(IEnumerable<string> speakers)
            : base(speakers)
        {
        }

        /// <summary>
        /// Empty entries between separators are dropped.
        /// </summary>
        public MSpeakerList(string text)
            : base((text ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
        }

        public override string ToString()
        {
            // An empty list gives an empty string. Joining then splitting returns the same list as
            // long as no name contains ';' or is empty.
            return string.Join(";", this);
        }
    }

    /// <summary>
    /// Picks the speakers of a translated string from the available ones.
    /// </summary>
    public class SpeakerListEditorDialog : System.Windows.Forms.Form
    {
        private readonly System.Windows.Forms.CheckedListBox m_List = new System.Windows.Forms.CheckedListBox();

        public SpeakerListEditorDialog()
        {
            m_List.Dock = System.Windows.Forms.DockStyle.Fill;
            m_List.CheckOnClick = true;
            System.Windows.Forms.Button ok = new System.Windows.Forms.Button();
            ok.Text = "OK";
            ok.Dock = System.Windows.Forms.DockStyle.Bottom;
            ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            Controls.Add(m_List);
            Controls.Add(ok);
            // Enter closes the dialog with DialogResult.OK.
            AcceptButton = ok;
        }

        public void SetData(string title, MSpeakerList available, MSpeakerList current)
        {
            Text = title;
            m_List.Items.Clear();
            foreach (string speaker in available)
            {
                // A null current list leaves every box unticked. Contains compares names exactly
                // and with case.
                m_List.Items.Add(speaker, current != null && current.Contains(speaker));
            }
        }

        public MSpeakerList GetData()
        {
            MSpeakerList speakers = new MSpeakerList();
            foreach (object item in m_List.CheckedItems)
            {
                // Items were only ever added as strings in SetData, so the cast holds.
                speakers.Add((string)item);
            }
            return speakers;
        }
    }
}
