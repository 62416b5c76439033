/*
 * Adds a decal-kind filter to the panel's filter list, with all three kinds shown at first, and
 * one checked toolbar button per kind. Toggling a button writes its flag into that filter and then
 * runs ApplyFilters again, so the list follows the buttons.
 */
using System;
using System.Windows.Forms;
using AlnoTix;

namespace DortaLor
{
    public partial class DecalPanel
    {
        private DecalPanelFilter m_DecalFilter;

        /// <summary>
        /// The list shows the decal kinds whose buttons are checked: painted, standard and
        /// volumetric decals.
        /// </summary>
        private void AddDecalTypeFilter()
        {
            m_DecalFilter = new DecalPanelFilter();
            // All flags start true, matching the buttons, which start checked.
            m_DecalFilter.Enabled = true;
            m_DecalFilter.PaintedDecals = true;
            m_DecalFilter.StandardDecal = true;
            m_DecalFilter.VolumetricDecal = true;
            m_Filters.Add(m_DecalFilter);

            AddDecalTypeButton("Painted decals", value => m_DecalFilter.PaintedDecals = value);
            AddDecalTypeButton("Standard decals", value => m_DecalFilter.StandardDecal = value);
            AddDecalTypeButton("Volumetric decals", value => m_DecalFilter.VolumetricDecal = value);
        }

        /// <summary>
        /// setShown writes one flag of m_DecalFilter; the tooltip becomes, for example, "Show
        /// painted decals".
        /// </summary>
        private void AddDecalTypeButton(string text, Action<bool> setShown)
        {
            ToolStripButton button = new ToolStripButton(text);
            button.CheckOnClick = true;
            button.Checked = true;
            button.ToolTipText = "Show " + text.ToLowerInvariant();
            button.CheckedChanged += (sender, e) =>
            {
                // The flag is written before ApplyFilters, so the new filtering uses the new
                // value.
                setShown(button.Checked);
                ApplyFilters();
            };
            toolStripFilters.Items.Add(button);
        }
    }
}
