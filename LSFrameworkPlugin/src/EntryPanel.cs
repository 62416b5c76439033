using System.Windows.Forms;

namespace DortaLor
{
    /// <summary>
    /// The entries of the opened texture atlas, by name.
    /// </summary>
    public class EntryPanel : UserControl
    {
        private readonly ListBox m_ListBox;

        public EntryPanel()
        {
            m_ListBox = new ListBox();
            m_ListBox.Dock = DockStyle.Fill;
            m_ListBox.SelectionMode = SelectionMode.MultiExtended;
            m_ListBox.Sorted = true;
            Controls.Add(m_ListBox);
        }

        public ListBox GetListBox()
        {
            return m_ListBox;
        }
    }
}
