/*
 * Keeps two combo boxes in step with two cached lists of GUID and name pairs: atmosphere resources
 * from the resource manager, and atmosphere triggers from the atmosphere manager. Each list is
 * filled when its combo box drops down while the list is empty, then sorted by name and pushed
 * into the combo box so that combo index i is list index i. Picking an entry stores its GUID as
 * the work value, lets the other side follow, checks the matching radio button and saves. The
 * refresh flags make the change handlers ignore selection changes caused by refilling.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// The lists of the panel: the atmosphere resources, and the atmosphere triggers of the
    /// level; choosing one of them makes it the work atmosphere, and the other list follows.
    /// </summary>
    public partial class WorkAtmospherePanel
    {
        /// <summary>
        /// Lists the atmosphere resources, keeping the chosen one selected.
        /// </summary>
        private void RefreshAtmospheres()
        {
            // While this is set, OnWorkAtmosphereChanged returns early, so the index changes from
            // clearing and refilling the combo box neither overwrite the stored choice nor save.
            m_IsRefreshingAtmospheres = true;
            try
            {
                m_Atmospheres.Clear();
                // With no resource manager the list stays empty, and the combo box ends up with no
                // selection.
                if (ResourceManager.Instance != null)
                {
                    foreach (Resource resource in ResourceManager.Instance.GetResources().Values)
                    {
                        if (resource is AtmosphereResource)
                            m_Atmospheres.Add(new KeyValuePair<string, string>(resource.GUID.ToString(), resource.Name));
                    }
                }
                // Sorting by name before filling keeps list and combo indexes equal; for example,
                // the names Beta and alpha come out as alpha, Beta, because case is ignored.
                m_Atmospheres.Sort((a, b) => string.Compare(a.Value, b.Value, StringComparison.OrdinalIgnoreCase));
                FillComboBox(m_ComboBoxAtmospheres, m_Atmospheres, m_WorkAtmosphereUUID);
            }
            finally
            {
                // Cleared in finally, so an exception while listing does not leave the change
                // handler muted.
                m_IsRefreshingAtmospheres = false;
            }
        }

        /// <summary>
        /// Lists the level's atmosphere triggers, keeping the chosen one selected.
        /// </summary>
        private void RefreshAtmosphereTriggers()
        {
            m_IsRefreshingAtmosphereTriggers = true;
            try
            {
                m_AtmosphereTriggers.Clear();
                foreach (Entity trigger in MAtmosphereManager.GetAtmosphereTriggers())
                    m_AtmosphereTriggers.Add(new KeyValuePair<string, string>(trigger.GUID.ToString(), trigger.Name));
                m_AtmosphereTriggers.Sort((a, b) => string.Compare(a.Value, b.Value, StringComparison.OrdinalIgnoreCase));
                FillComboBox(m_ComboBoxAtmosphereTriggers, m_AtmosphereTriggers, m_WorkAtmosphereTriggerUUID);
            }
            finally
            {
                m_IsRefreshingAtmosphereTriggers = false;
            }
        }

        /// <summary>
        /// Adds the names in list order and selects the entry whose GUID key equals selectedUUID.
        /// If none matches, SelectedIndex becomes -1, and with duplicate keys the last match wins.
        /// </summary>
        private static void FillComboBox(ComboBox comboBox, List<KeyValuePair<string, string>> items, string selectedUUID)
        {
            comboBox.Items.Clear();
            int selected = -1;
            for (int i = 0; i < items.Count; ++i)
            {
                comboBox.Items.Add(items[i].Value);
                if (items[i].Key == selectedUUID)
                    selected = i;
            }
            comboBox.SelectedIndex = selected;
        }

        /// <summary>
        /// The lists are filled when they are opened, so they show what exists now.
        /// </summary>
        private void OnComboBoxDropDown(object sender, EventArgs e)
        {
            // Only an empty list is filled, so a filled list is reused on later openings; a query
            // that returns nothing is run again each time.
            if (sender == m_ComboBoxAtmospheres && m_Atmospheres.Count == 0)
                RefreshAtmospheres();
            else if (sender == m_ComboBoxAtmosphereTriggers && m_AtmosphereTriggers.Count == 0)
                RefreshAtmosphereTriggers();
        }

        private void OnWorkAtmosphereChanged(object sender, EventArgs e)
        {
            int index = m_ComboBoxAtmospheres.SelectedIndex;
            // The bounds check relies on the combo box and the list having the same order and
            // length.
            if (m_IsRefreshingAtmospheres || index < 0 || index >= m_Atmospheres.Count)
                return;
            m_WorkAtmosphereUUID = m_Atmospheres[index].Key;
            SetTriggerUUIDFromAtmosphere();
            m_RadioButtonAtmosphere.Checked = true;
            SaveSettings();
        }

        private void OnWorkAtmosphereTriggerChanged(object sender, EventArgs e)
        {
            int index = m_ComboBoxAtmosphereTriggers.SelectedIndex;
            if (m_IsRefreshingAtmosphereTriggers || index < 0 || index >= m_AtmosphereTriggers.Count)
                return;
            m_WorkAtmosphereTriggerUUID = m_AtmosphereTriggers[index].Key;
            SetAtmosphereUUIDFromTrigger();
            m_RadioButtonAtmosphereTrigger.Checked = true;
            SaveSettings();
        }

        /// <summary>
        /// The checked radio button sets the mode: off, by atmosphere, or by trigger.
        /// </summary>
        private void OnRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            RadioButton button = sender as RadioButton;
            // CheckedChanged also fires for the button being unchecked, so ignoring that call
            // means only the newly checked button sets the mode and saves.
            if (button == null || !button.Checked)
                return;
            if (button == m_RadioButtonAtmosphere)
                m_WorkAtmosphereMode = EWorkAtmosphereMode.Atmosphere;
            else if (button == m_RadioButtonAtmosphereTrigger)
                m_WorkAtmosphereMode = EWorkAtmosphereMode.AtmosphereTrigger;
            else
                m_WorkAtmosphereMode = EWorkAtmosphereMode.Off;
            SaveSettings();
        }
    }
}
