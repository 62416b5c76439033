using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AlreRio
{
    /// <summary>
    /// Picks the tags of a tag rule: every available tag with a check box, the active ones
    /// checked; tags already used in the dialog are shown bold.
    /// </summary>
    public class MTagEditorWindow : Form
    {
        private readonly ListView m_Tags;
        private readonly HashSet<string> m_UsedInDialog = new HashSet<string>();

        public MTagEditorWindow()
        {
            Text = "Select Tags";
            ClientSize = new Size(320, 420);
            StartPosition = FormStartPosition.CenterParent;
            m_Tags = new ListView { Dock = DockStyle.Fill, View = View.List, CheckBoxes = true, Sorting = SortOrder.Ascending };
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 32 };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(158, 4) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(239, 4) };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(m_Tags);
            Controls.Add(buttons);
        }

        private ListViewItem Item(string tag)
        {
            foreach (ListViewItem item in m_Tags.Items)
                if (item.Text == tag)
                    return item;
            ListViewItem added = m_Tags.Items.Add(tag);
            if (m_UsedInDialog.Contains(tag))
                added.Font = new Font(m_Tags.Font, FontStyle.Bold);
            return added;
        }

        public void SetAvailableTags(List<string> tags)
        {
            foreach (string tag in tags)
                Item(tag);
        }

        public void SetUsedInDialogTags(List<string> tags)
        {
            m_UsedInDialog.UnionWith(tags);
            foreach (ListViewItem item in m_Tags.Items)
                if (m_UsedInDialog.Contains(item.Text))
                    item.Font = new Font(m_Tags.Font, FontStyle.Bold);
        }

        public void SetActiveTags(List<string> tags)
        {
            foreach (string tag in tags)
                Item(tag).Checked = true;
        }

        public void GetSelectedTags(List<string> out_tags)
        {
            foreach (ListViewItem item in m_Tags.Items)
                if (item.Checked)
                    out_tags.Add(item.Text);
        }
    }
}
