/*
 * Lists the material resources known to the resource manager and, on Add, adds the selected one as
 * a new layer on the terrain that the panel has selected. It then refreshes the panel's list and
 * closes. The form only acts through the panel passed in. Nothing happens when no material or no
 * terrain is selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// Adds a paint layer to the terrain selected in the terrain panel: the material is picked
    /// from the material resources.
    /// </summary>
    public class AddLayerForm : Form
    {
        private readonly TerrainPropertyPanel m_Panel;
        private readonly ListBox m_Materials;

        public AddLayerForm(TerrainPropertyPanel panel)
        {
            m_Panel = panel;
            Text = "Add Layer";
            ClientSize = new Size(300, 360);
            // DisplayMember shows each resource's Name, but the items stay resource objects, so
            // OnAdd can read their GUID.
            m_Materials = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name" };
            foreach (Resource resource in ResourceManager.Instance.GetResources().Values)
            {
                if (resource is MaterialResource)
                    m_Materials.Items.Add(resource);
            }
            Button add = new Button { Text = "Add", Dock = DockStyle.Bottom };
            add.Click += OnAdd;
            Controls.Add(m_Materials);
            Controls.Add(add);
        }

        private void OnAdd(object sender, EventArgs e)
        {
            Resource material = m_Materials.SelectedItem as Resource;
            if (material == null || m_Panel.SelectedObject == null)
                return;
            // The layer refers to the material by its GUID in string form, not by its name.
            m_Panel.SelectedObject.AddLayer(material.GUID.ToString());
            m_Panel.UpdateListBox();
            Close();
        }
    }
}
