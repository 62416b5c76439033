/*
 * Shows dialog variables in a two-column grid and, in the editable mode, writes them back through
 * the plugin interface. The constructor fixes the mode once, from whether a dialog is given. With
 * no dialog the rows are editable, there is a new-row line and a Save button. With a dialog the
 * grid is read-only and Save is hidden. Nothing is loaded until Interface is set, which fills the
 * grid; Save gathers the rows, passes them to SaveDialogVariables and reloads the grid from the
 * interface.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AlreRio
{
    /// <summary>
    /// Edits the dialog variables (name and type), or, made for one dialog, lists the variables
    /// that dialog's script flags use (read-only).
    /// </summary>
    public class MDialogVariableEditor : Form
    {
        private readonly DataGridView m_Grid;
        private readonly Button m_SaveButton;
        /// <summary>
        /// Null selects the editable mode; it is set only by the constructor and decides which
        /// interface call RefreshVariables uses.
        /// </summary>
        private readonly IDialog m_Dialog;
        private IDialogPluginInterface m_Interface;
        /// <summary>
        /// Holds the list last loaded; each grid row's Tag refers to one of its items.
        /// </summary>
        private List<MDialogVariable> m_Variables = new List<MDialogVariable>();

        /// <summary>
        /// Without a dialog the form opens in the editable mode.
        /// </summary>
        public MDialogVariableEditor()
            : this(null)
        {
        }

        public MDialogVariableEditor(IDialog dialog)
        {
            m_Dialog = dialog;
            Text = dialog == null ? "Dialog Variables" : "Dialog Variables used by the current dialog";
            ClientSize = new Size(480, 360);
            m_Grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = dialog != null, AllowUserToAddRows = dialog == null };
            m_Grid.Columns.Add("Name", "Name");
            m_Grid.Columns.Add("Type", "Type");
            m_SaveButton = new Button { Text = "Save", Dock = DockStyle.Bottom, Visible = dialog == null };
            m_SaveButton.Click += OnSaveClick;
            Controls.Add(m_Grid);
            Controls.Add(m_SaveButton);
        }

        public IDialogPluginInterface Interface
        {
            get { return m_Interface; }
            set
            {
                m_Interface = value;
                // Any assignment reloads the grid, even of the same value; assigning null leaves
                // the grid empty.
                RefreshVariables();
            }
        }

        private void RefreshVariables()
        {
            // Clearing first keeps a reload from duplicating rows.
            m_Grid.Rows.Clear();
            if (m_Interface == null)
                return;
            m_Variables = m_Dialog == null
                ? m_Interface.GetAvailableDialogVariables()
                : new List<MDialogVariable>(m_Interface.GetDialogVariablesForDialog(m_Dialog));
            foreach (MDialogVariable variable in m_Variables)
            {
                int row = m_Grid.Rows.Add(variable.Name, variable.Type);
                // The Tag keeps the loaded object, so Save updates that object in place instead of
                // creating a new one.
                m_Grid.Rows[row].Tag = variable;
            }
        }

        private void OnSaveClick(object sender, EventArgs e)
        {
            List<MDialogVariable> variables = new List<MDialogVariable>();
            foreach (DataGridViewRow row in m_Grid.Rows)
            {
                // Skips the new-row placeholder and rows without a name; a named row with an empty
                // type is kept, and Convert.ToString turns its null type into an empty string.
                if (row.IsNewRow || row.Cells[0].Value == null)
                    continue;
                // Rows typed in by the user carry no Tag and get a fresh MDialogVariable.
                MDialogVariable variable = row.Tag as MDialogVariable ?? new MDialogVariable();
                variable.Name = row.Cells[0].Value.ToString();
                variable.Type = Convert.ToString(row.Cells[1].Value);
                variables.Add(variable);
            }
            // The grid is reloaded whether or not saving succeeds, so after a failure the edits
            // are replaced by what the interface reports.
            if (!m_Interface.SaveDialogVariables(variables))
                MessageBox.Show(this, "Couldn't save the dialog variables.", "Error");
            RefreshVariables();
        }
    }
}
