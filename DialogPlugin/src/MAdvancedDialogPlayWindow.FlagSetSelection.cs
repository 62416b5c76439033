using System;
using System.Collections.Generic;

namespace AlreRio
{
    public partial class MAdvancedDialogPlayWindow
    {
        /// <summary>
        /// The selected sets become the active sets (';'-separated); one selected set can be
        /// edited or deleted.
        /// </summary>
        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            List<string> selected = new List<string>();
            foreach (object item in m_FlagSets.SelectedItems)
                selected.Add((string)item);
            m_ActiveSet.Text = string.Join(";", selected.ToArray());
            m_EditSet.Enabled = selected.Count == 1;
            m_DeleteSet.Enabled = selected.Count == 1;
        }
    }
}
