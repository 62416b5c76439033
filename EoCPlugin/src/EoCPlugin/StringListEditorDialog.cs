/*
 * Lays out a two-list picker: the unassigned choices on the left, sorted, and the assigned entries
 * on the right in their order, with buttons between them to move entries across and reorder them.
 * SetData wraps each string in an Entry whose ToString returns the editor's display text, so the
 * ListBoxes draw that text while GetData reads back the stored values. The dialog edits only its
 * own lists; the caller reads GetData after an OK result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// Picks an ordered list of strings out of a list of choices (e.g. the scripts of a
    /// character): the choices on the left, the picked entries on the right, each shown through
    /// the editor's GetDisplayText. OK hands back a new list; Cancel keeps the old one.
    /// </summary>
    public class StringListEditorDialog : Form
    {
        private readonly ListBox m_Available;
        private readonly ListBox m_Assigned;
        private readonly Button m_Add;
        private readonly Button m_Remove;
        private readonly Button m_Up;
        private readonly Button m_Down;
        /// <summary>
        /// Used only to build display text; when it is null, entries show their stored string.
        /// </summary>
        private StringListEditor m_Editor;

        /// <summary>
        /// One list entry: the stored string and the text it is shown as.
        /// </summary>
        private sealed class Entry
        {
            /// <summary>
            /// The value GetData returns. ListBox draws ToString, which is the display text.
            /// </summary>
            public readonly string Value;
            private readonly string m_Text;

            public Entry(string value, string text)
            {
                Value = value;
                m_Text = text;
            }

            public override string ToString()
            {
                return m_Text;
            }
        }

        public StringListEditorDialog()
        {
            Text = "StringList Editor";
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(620, 420);
            MinimumSize = new Size(420, 300);

            // Sorted by display text, so entries moved back from the right also land in
            // alphabetical order.
            m_Available = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, SelectionMode = SelectionMode.MultiExtended, Sorted = true };
            // Not sorted, because its order is the result.
            m_Assigned = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, SelectionMode = SelectionMode.MultiExtended };
            m_Available.DoubleClick += (s, e) => AddSelected();
            // Double-clicking an entry moves the selected entries across, like the buttons.
            m_Assigned.DoubleClick += (s, e) => RemoveSelected();

            m_Add = new Button { Text = "Add >", Width = 80 };
            m_Remove = new Button { Text = "< Remove", Width = 80 };
            m_Up = new Button { Text = "Up", Width = 80 };
            m_Down = new Button { Text = "Down", Width = 80 };
            m_Add.Click += (s, e) => AddSelected();
            m_Remove.Click += (s, e) => RemoveSelected();
            m_Up.Click += (s, e) => MoveSelected(-1);
            m_Down.Click += (s, e) => MoveSelected(1);

            // The 40-pixel top padding pushes the buttons down below the caption row.
            FlowLayoutPanel middle = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(4, 40, 4, 4) };
            middle.Controls.AddRange(new Control[] { m_Add, m_Remove, m_Up, m_Down });

            // Three columns: two list columns that share the width equally, with a fixed 96-pixel
            // button strip between them. Row 0 holds the captions and row 1 takes the remaining
            // height.
            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 2 };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 96));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            table.Controls.Add(new Label { Text = "Available", AutoSize = true }, 0, 0);
            table.Controls.Add(new Label { Text = "Assigned", AutoSize = true }, 2, 0);
            table.Controls.Add(m_Available, 0, 1);
            table.Controls.Add(middle, 1, 1);
            table.Controls.Add(m_Assigned, 2, 1);

            // Buttons with a DialogResult close the modal form with that result without any
            // handler.
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            bottom.Controls.AddRange(new Control[] { cancel, ok });
            AcceptButton = ok;
            CancelButton = cancel;

            // Adding the Fill table before the bottom bar lets the bar claim its strip first
            // during docking, so the table fills only what remains.
            Controls.Add(table);
            Controls.Add(bottom);
        }

        /// <summary>
        /// Shows the choices and the current list. An entry of the current list that is not
        /// among the choices is kept (and shown) all the same.
        /// </summary>
        public void SetData(string title, MStringList available, MStringList assigned, StringListEditor editor)
        {
            // Stored before any entry is made, because MakeEntry reads it.
            m_Editor = editor;
            if (!string.IsNullOrEmpty(title))
                Text = title;

            m_Available.Items.Clear();
            if (available != null)
            {
                foreach (string value in available)
                {
                    // Choices that are already assigned are left out, so each value appears on one
                    // side only; when assigned is null every choice is listed.
                    if (assigned == null || !assigned.Contains(value))
                        m_Available.Items.Add(MakeEntry(value));
                }
            }

            m_Assigned.Items.Clear();
            if (assigned != null)
            {
                // Added in stored order, including values that are not among the choices and any
                // repeats.
                foreach (string value in assigned)
                    m_Assigned.Items.Add(MakeEntry(value));
            }
        }

        /// <summary>
        /// The assigned entries in their order, as a new list.
        /// </summary>
        public MStringList GetData()
        {
            MStringList result = new MStringList();
            // Every item in this list is an Entry, because both lists only ever receive items made
            // by MakeEntry.
            foreach (Entry entry in m_Assigned.Items)
                result.Add(entry.Value);
            return result;
        }

        private Entry MakeEntry(string value)
        {
            string text = value;
            if (m_Editor != null)
            {
                try
                {
                    // A FormatException leaves the raw value as the text; any other exception
                    // propagates to the caller of SetData.
                    text = m_Editor.GetDisplayText(value);
                }
                catch (FormatException)
                {
                    // An entry that is not in the editor's format is shown as stored.
                }
            }
            return new Entry(value, text);
        }

        private void AddSelected()
        {
            // The selection is copied first, because removing items changes SelectedItems while it
            // is being walked.
            object[] selected = new object[m_Available.SelectedItems.Count];
            m_Available.SelectedItems.CopyTo(selected, 0);
            foreach (object entry in selected)
            {
                m_Available.Items.Remove(entry);
                // Appended at the end of the assigned list in selection order.
                m_Assigned.Items.Add(entry);
            }
        }

        private void RemoveSelected()
        {
            object[] selected = new object[m_Assigned.SelectedItems.Count];
            m_Assigned.SelectedItems.CopyTo(selected, 0);
            foreach (object entry in selected)
            {
                m_Assigned.Items.Remove(entry);
                // Returns to the sorted list at its sorted position.
                m_Available.Items.Add(entry);
            }
        }

        private void MoveSelected(int step)
        {
            // Only the primary selected entry moves, by one step. With 3 entries, Up on index 0
            // gives target -1 and Down on index 2 gives 3; both are ignored.
            int index = m_Assigned.SelectedIndex;
            int target = index + step;
            if (index < 0 || target < 0 || target >= m_Assigned.Items.Count)
                return;
            object entry = m_Assigned.Items[index];
            m_Assigned.Items.RemoveAt(index);
            m_Assigned.Items.Insert(target, entry);
            // Reselecting the moved entry lets repeated clicks keep moving the same one.
            m_Assigned.ClearSelected();
            m_Assigned.SelectedIndex = target;
        }
    }
}
