/*
 * A small form that lists an item's equipment slots in an editable grid. On OK it builds new
 * equipment data from the rows and assigns it through MItem.EquipmentData, which writes it to the
 * template and notifies. Closing the form any other way leaves the item unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EoCPlugin
{
    /// <summary>
    /// Edits an item's equipment: one row per slot with the equipment put in it.
    /// </summary>
    public class MItemEquipmentEditorDialog : Form
    {
        private readonly MItem m_Item;
        private readonly DataGridView m_Grid;

        public MItemEquipmentEditorDialog(MItem item)
        {
            m_Item = item;
            Text = "Equipment of " + item.Name;
            ClientSize = new Size(360, 240);
            // The extra row for adding entries has null cells; OnOk drops it because its slot is
            // empty.
            m_Grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = true };
            m_Grid.Columns.Add("Slot", "Slot");
            m_Grid.Columns.Add("Equipment", "Equipment");
            foreach (var slot in item.EquipmentData.Slots)
                m_Grid.Rows.Add(slot.Key, slot.Value);
            Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
            ok.Click += OnOk;
            Controls.Add(m_Grid);
            Controls.Add(ok);
        }

        private void OnOk(object sender, EventArgs e)
        {
            MItemEquipmentData data = new MItemEquipmentData();
            foreach (DataGridViewRow row in m_Grid.Rows)
            {
                string slot = row.Cells[0].Value as string;
                if (!string.IsNullOrEmpty(slot))
                    data.Slots[slot] = row.Cells[1].Value as string ?? string.Empty;
            }
            m_Item.EquipmentData = data;
            Close();
        }
    }
}
