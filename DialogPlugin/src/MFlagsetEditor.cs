/*
 * Edits a flag set in two grids: one for flags (category, name, check value, parameter text) and
 * one for speaker tags. What was typed comes back as plain entries. SetDialog fills the category
 * drop-down from the dialog's flag manager; SetFlagSet calls it, loads an existing set and locks
 * the name. SetName, FlagEntries and TagEntries re-read the grids on each call and skip incomplete
 * rows; nothing is written to the dialog here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AlreRio
{
    /// <summary>
    /// Edits a named flag set of a dialog (a variable set used when playing it): its flags, each
    /// with category, name, check value and parameter, and its speaker tags.
    /// </summary>
    public class MFlagsetEditor : Form
    {
        /// <summary>One flag of the set as the editor returns it.</summary>
        public struct FlagEntry
        {
            /// <summary>
            /// Category name as picked in the Type column.
            /// </summary>
            public string m_Type;
            public string m_Name;
            public bool m_CheckVal;
            /// <summary>
            /// Parameter as its display text; empty when the cell is blank.
            /// </summary>
            public string m_ParamString;
        }

        private readonly TextBox m_SetName;
        private readonly DataGridView m_FlagGrid;
        private readonly DataGridViewComboBoxColumn m_TypeColumn;
        private readonly DataGridView m_TagGrid;
        private IDialog m_Dialog;

        public MFlagsetEditor()
        {
            Text = "Create Flag set";
            ClientSize = new Size(560, 420);
            StartPosition = FormStartPosition.CenterParent;

            Label nameLabel = new Label { Text = "Set name:", Location = new Point(8, 11), AutoSize = true };
            m_SetName = new TextBox { Location = new Point(80, 8), Width = 470, Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right };

            m_FlagGrid = new DataGridView { Location = new Point(8, 36), Size = new Size(544, 220), Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right };
            m_TypeColumn = new DataGridViewComboBoxColumn { Name = "Type", HeaderText = "Type" };
            m_FlagGrid.Columns.Add(m_TypeColumn);
            m_FlagGrid.Columns.Add("Name", "Name");
            m_FlagGrid.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Check", HeaderText = "Value" });
            m_FlagGrid.Columns.Add("Param", "Parameter");

            m_TagGrid = new DataGridView { Location = new Point(8, 264), Size = new Size(544, 116), Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom };
            m_TagGrid.Columns.Add("Speaker", "Speaker");
            m_TagGrid.Columns.Add("Tag", "Tag");

            // Buttons with a DialogResult close the modal form with that result; AcceptButton
            // makes Enter act as OK.
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(396, 388), Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(477, 388), Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            AcceptButton = ok;
            CancelButton = cancel;

            Controls.AddRange(new Control[] { nameLabel, m_SetName, m_FlagGrid, m_TagGrid, ok, cancel });
        }

        public string SetName
        {
            get { return m_SetName.Text; }
        }

        /// <summary>Offers the flag categories of the dialog.</summary>
        public void SetDialog(IDialog dialog)
        {
            m_Dialog = dialog;
            // Clearing keeps repeated calls from piling up categories; only an MDialog supplies
            // categories, so other dialogs leave the list empty.
            m_TypeColumn.Items.Clear();
            MDialog mdialog = dialog as MDialog;
            if (mdialog != null)
            {
                List<MFlagDescription> categories = new List<MFlagDescription>();
                mdialog.GetFlagManager().GetFlagCategories(categories);
                foreach (MFlagDescription category in categories)
                    m_TypeColumn.Items.Add(category.Name);
            }
        }

        /// <summary>Shows an existing set for editing; its name can't be changed.</summary>
        public void SetFlagSet(IDialog dialog, string setName, MFlagSet set, List<MTag> tags)
        {
            SetDialog(dialog);
            m_SetName.Text = setName;
            // Locked against editing, but SetName still returns it.
            m_SetName.ReadOnly = true;
            // Used only to turn each flag's parameter into the text shown in the grid.
            MDialogConversionContext context = new MDialogConversionContext(dialog);
            foreach (KeyValuePair<IFlagInfo, List<IFlag>> category in set)
            {
                // A combo box cell whose value is not among its column's items raises a
                // DataGridView data error, so categories in the set but not in the dialog are
                // added here.
                if (!m_TypeColumn.Items.Contains(category.Key.Name))
                    m_TypeColumn.Items.Add(category.Key.Name);
                foreach (IFlag flag in category.Value)
                    m_FlagGrid.Rows.Add(category.Key.Name, flag.Name, flag.CheckValue, flag.GetParamDisplayString(context));
            }
            foreach (MTag tag in tags)
                m_TagGrid.Rows.Add(tag.Speaker.ToString(), tag.Tag);
        }

        public List<FlagEntry> FlagEntries
        {
            get
            {
                List<FlagEntry> entries = new List<FlagEntry>();
                foreach (DataGridViewRow row in m_FlagGrid.Rows)
                {
                    // Rows with no type or no name are skipped.
                    if (row.IsNewRow || row.Cells["Type"].Value == null || row.Cells["Name"].Value == null)
                        continue;
                    FlagEntry entry;
                    // The cast holds because Type values come from the column items, which are all
                    // strings.
                    entry.m_Type = (string)row.Cells["Type"].Value;
                    entry.m_Name = row.Cells["Name"].Value.ToString();
                    // Only a cell holding a bool true counts; a never-touched check cell is null
                    // and gives false.
                    entry.m_CheckVal = row.Cells["Check"].Value is bool && (bool)row.Cells["Check"].Value;
                    entry.m_ParamString = row.Cells["Param"].Value != null ? row.Cells["Param"].Value.ToString() : "";
                    entries.Add(entry);
                }
                return entries;
            }
        }

        public List<MTag> TagEntries
        {
            get
            {
                List<MTag> tags = new List<MTag>();
                foreach (DataGridViewRow row in m_TagGrid.Rows)
                {
                    int speaker;
                    // Rows without a tag, or whose speaker isn't an integer ("abc", or blank,
                    // which Convert.ToString turns into an empty string), are skipped.
                    if (row.IsNewRow || row.Cells["Tag"].Value == null || !int.TryParse(Convert.ToString(row.Cells["Speaker"].Value), out speaker))
                        continue;
                    MTag tag = new MTag();
                    tag.Speaker = speaker;
                    tag.Tag = row.Cells["Tag"].Value.ToString();
                    tags.Add(tag);
                }
                return tags;
            }
        }
    }
}
