/*
 * Shows one keyword text's lines as rows of a grid and writes them back into the native text after
 * each edit. Side buttons send move-up, move-down and delete requests to the listener. The main
 * form can hide those buttons or make the form read-only.
 */
using System.Windows.Forms;

namespace KeywordPlugin
{
    /// <summary>
    /// One text of a keyword node: its lines in a one-column grid (searched by
    /// KeywordTextSearchBox) and an options panel the main form shows or hides.
    /// </summary>
    public unsafe class KeywordTextForm : UserControl
    {
        private readonly IKeywordTextListener m_Listener;
        /// <summary>
        /// Lines are read from this text when the form is built and rewritten into it by
        /// StoreLines.
        /// </summary>
        private readonly eoc.KeywordText* m_Text;
        private DataGridView dgvTexts;
        private Panel pnlOptions;

        public KeywordTextForm(IKeywordTextListener listener, eoc.KeywordText* text)
        {
            m_Listener = listener;
            m_Text = text;
            dgvTexts = new DataGridView { Dock = DockStyle.Fill, AllowUserToResizeRows = false, RowHeadersVisible = false };
            dgvTexts.Columns.Add("Text", "Text");
            dgvTexts.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // The grid is filled only here, so later changes made directly to the text do not
            // appear.
            foreach (string line in eoc.KeywordText.GetLines(text))
            {
                dgvTexts.Rows.Add(line);
            }
            // After an edit or a deleted row, the whole line list is rebuilt and the listener is
            // told. A null listener is skipped.
            dgvTexts.CellEndEdit += (s, e) => { StoreLines(); m_Listener?.TextChanged(this); };
            dgvTexts.UserDeletedRow += (s, e) => { StoreLines(); m_Listener?.TextChanged(this); };
            pnlOptions = new Panel { Dock = DockStyle.Right, Width = 120 };
            var btnUp = new Button { Text = "Up", Dock = DockStyle.Top };
            var btnDown = new Button { Text = "Down", Dock = DockStyle.Top };
            var btnDelete = new Button { Text = "Delete", Dock = DockStyle.Top };
            btnUp.Click += (s, e) => m_Listener?.MoveUp(this);
            btnDown.Click += (s, e) => m_Listener?.MoveDown(this);
            // Delete passes the text pointer, while Up and Down pass the form.
            btnDelete.Click += (s, e) => m_Listener?.DeleteKeywordText(m_Text);
            // With Dock Top, the last control in the collection is docked first, so the buttons
            // read Up, Down, Delete from the top. Likewise the options panel docks right before
            // the grid fills the rest.
            pnlOptions.Controls.AddRange(new Control[] { btnDelete, btnDown, btnUp });
            Controls.Add(dgvTexts);
            Controls.Add(pnlOptions);
            Height = 120;
            Dock = DockStyle.Top;
        }

        public eoc.KeywordText* GetKeywordText() => m_Text;

        public DataGridView GetTextGrid() => dgvTexts;

        public bool IsCurrentCellInEditMode => dgvTexts.IsCurrentCellInEditMode;

        /// <summary>Writes a cell still being edited back into the text and tells the owner.</summary>
        public void SaveTexts()
        {
            // EndEdit commits a pending cell so StoreLines sees it. Only ContentChanged follows,
            // so the tree labels are not refreshed here.
            dgvTexts.EndEdit();
            StoreLines();
            m_Listener?.ContentChanged();
        }

        /// <summary>The grid's rows (without the empty row for adding) become the text's lines.</summary>
        private void StoreLines()
        {
            var lines = eoc.KeywordText.GetLines(m_Text);
            // The list from GetLines is emptied and refilled in place, and null cells become empty
            // strings.
            lines.Clear();
            foreach (DataGridViewRow row in dgvTexts.Rows)
            {
                if (!row.IsNewRow)
                {
                    lines.Add(row.Cells[0].Value as string ?? "");
                }
            }
        }

        public void HideOptions() => pnlOptions.Visible = false;

        public void ShowOptions() => pnlOptions.Visible = true;

        public void EnableReadOnly()
        {
            dgvTexts.ReadOnly = true;
            // Disabling the panel also disables its Up, Down and Delete buttons.
            pnlOptions.Enabled = false;
        }

        public void DisableReadOnly()
        {
            dgvTexts.ReadOnly = false;
            pnlOptions.Enabled = true;
        }
    }
}
