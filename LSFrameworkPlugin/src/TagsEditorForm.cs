using System.Collections.Generic;
using System.Windows.Forms;

namespace DortaLor
{
    /// <summary>
    /// A tag of an object; root tags come from its root template and can't be removed.
    /// </summary>
    public class Tag
    {
        public Tag(string name, bool fromRoot)
        {
            Name = name;
            FromRoot = fromRoot;
        }

        public string Name { get; private set; }
        public bool FromRoot { get; private set; }

        public override string ToString()
        {
            return FromRoot ? Name + " (root)" : Name;
        }
    }

    /// <summary>
    /// Edits the tags of an object: one tag a line, the root template's shown apart.
    /// </summary>
    public class TagsEditorForm : Form
    {
        private readonly TextBox m_Tags;
        private readonly ListBox m_RootTags;

        public TagsEditorForm()
        {
            Text = "Tags";
            m_Tags = new TextBox { Multiline = true, Dock = DockStyle.Fill };
            m_RootTags = new ListBox { Dock = DockStyle.Bottom, Height = 80, Enabled = false };
            Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(m_Tags);
            Controls.Add(m_RootTags);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public void AddTags(List<Tag> tags)
        {
            List<string> lines = new List<string>(m_Tags.Lines);
            foreach (Tag tag in tags)
                lines.Add(tag.Name);
            m_Tags.Lines = lines.ToArray();
        }

        public void AddRootTags(List<Tag> tags)
        {
            foreach (Tag tag in tags)
                m_RootTags.Items.Add(tag);
        }

        /// <summary>
        /// The object's own tags as edited, without empty lines.
        /// </summary>
        public List<Tag> Tags
        {
            get
            {
                List<Tag> tags = new List<Tag>();
                foreach (string line in m_Tags.Lines)
                {
                    if (line.Trim().Length > 0)
                        tags.Add(new Tag(line.Trim(), false));
                }
                return tags;
            }
        }
    }
}
