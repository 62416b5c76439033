/*
 * Shows the script flags reported by the plugin interface in a two-column list. Selecting a row
 * shows that flag's script in the read-only box below. Assigning Interface reloads the list at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AlreRio
{
    /// <summary>
    /// Lists the script flags known to the plugin (name, description and script) so they can be
    /// looked up while editing.
    /// </summary>
    public class MScriptFlagsEditor : Form
    {
        private readonly ListView m_List;
        private readonly TextBox m_Script;
        private IDialogPluginInterface m_Interface;

        public MScriptFlagsEditor()
        {
            Text = "Script Flags";
            ClientSize = new Size(600, 400);
            m_List = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
            m_List.Columns.Add("Name", 200);
            m_List.Columns.Add("Description", 360);
            m_List.SelectedIndexChanged += OnSelectionChanged;
            m_Script = new TextBox { Dock = DockStyle.Bottom, Height = 120, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both };
            Controls.Add(m_List);
            Controls.Add(m_Script);
        }

        public IDialogPluginInterface Interface
        {
            get { return m_Interface; }
            set
            {
                m_Interface = value;
                RefreshFlags();
            }
        }

        public void RefreshFlags()
        {
            // Clears the old rows and the script text first; with no interface set, the form stays
            // empty.
            m_List.Items.Clear();
            m_Script.Text = "";
            if (m_Interface == null)
                return;
            foreach (MScriptFlag flag in m_Interface.GetAvailableScriptFlags())
            {
                ListViewItem item = new ListViewItem(new[] { flag.Name, flag.Description });
                // The flag object rides in the row's Tag so the selection handler can read its
                // script.
                item.Tag = flag;
                m_List.Items.Add(item);
            }
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // Shows the first selected row's script; when the selection is cleared, the box is
            // emptied.
            m_Script.Text = m_List.SelectedItems.Count > 0 ? ((MScriptFlag)m_List.SelectedItems[0].Tag).Script : "";
        }
    }
}
