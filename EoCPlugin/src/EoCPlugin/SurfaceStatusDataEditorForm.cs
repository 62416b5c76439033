/*
 * Shows the entries of an MSurfaceStatusDataList in a list box next to a property grid for the
 * selected entry. Add and Remove change the assigned list object itself, so edits reach the
 * caller's list at once. Every change rebuilds the list box through RefreshEntries and reselects
 * an index, which in turn points the grid at that entry. StatusDataList has to be set before Add
 * or Remove is used, because both read m_StatusDataList.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EoCPlugin
{
    /// <summary>
    /// Edits a list of surface status data in place: entries are added, removed and edited in a
    /// property grid; OK keeps the changes (the editor restores its backup otherwise).
    /// </summary>
    public class SurfaceStatusDataEditorForm : Form
    {
        private readonly ListBox m_Entries;
        private readonly PropertyGrid m_Grid;
        private MSurfaceStatusDataList m_StatusDataList;

        public SurfaceStatusDataEditorForm()
        {
            Text = "Surface Status Data";
            ClientSize = new Size(480, 360);
            m_Entries = new ListBox { Dock = DockStyle.Left, Width = 160 };
            // Selecting an entry points the grid at that same list object, so grid edits change it
            // in place.
            m_Entries.SelectedIndexChanged += delegate { m_Grid.SelectedObject = m_Entries.SelectedItem; };
            m_Grid = new PropertyGrid { Dock = DockStyle.Fill };
            // Rebuilds the list after an edit so the shown text, the entry's ToString, follows the
            // change, then reselects the same index.
            m_Grid.PropertyValueChanged += delegate { RefreshEntries(m_Entries.SelectedIndex); };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button add = new Button { Text = "Add" };
            Button remove = new Button { Text = "Remove" };
            add.Click += delegate
            {
                m_StatusDataList.Add(new MSurfaceStatusData());
                // Appends a new entry and selects it, which opens it in the grid.
                RefreshEntries(m_StatusDataList.Count - 1);
            };
            remove.Click += delegate
            {
                int index = m_Entries.SelectedIndex;
                if (index >= 0)
                {
                    m_StatusDataList.RemoveAt(index);
                    // Keeps the same index, or the new last entry if the last one was removed.
                    // Removing index 2 of 3 selects 1; removing the only entry gives -1, so
                    // nothing is selected.
                    RefreshEntries(Math.Min(index, m_StatusDataList.Count - 1));
                }
            };
            // With RightToLeft flow, OK ends up rightmost.
            buttons.Controls.AddRange(new Control[] { ok, cancel, remove, add });
            Controls.Add(m_Grid);
            Controls.Add(m_Entries);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public MSurfaceStatusDataList StatusDataList
        {
            get { return m_StatusDataList; }
            set
            {
                // Null is replaced by a new empty list, which then becomes the list being edited.
                m_StatusDataList = value ?? new MSurfaceStatusDataList();
                RefreshEntries(m_StatusDataList.Count > 0 ? 0 : -1);
            }
        }

        public ITypeDescriptorContext Context { get; set; }

        private void RefreshEntries(int selected)
        {
            m_Entries.Items.Clear();
            foreach (MSurfaceStatusData entry in m_StatusDataList)
                m_Entries.Items.Add(entry);
            // An out-of-range index leaves the cleared box with no selection.
            if (selected >= 0 && selected < m_Entries.Items.Count)
                m_Entries.SelectedIndex = selected;
        }
    }
}
