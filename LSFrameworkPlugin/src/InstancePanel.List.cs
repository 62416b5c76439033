using System;
using System.Windows.Forms;

namespace DortaLor
{
    public partial class InstancePanel
    {
        /// <summary>
        /// Rebuilds the list from the brush's visuals, one row each, keyed by the visual's name.
        /// </summary>
        private void UpdateList()
        {
            m_VisualResourceList.BeginUpdate();
            m_VisualResourceList.Items.Clear();
            foreach (InstanceProperties properties in m_InstanceManager.Resources.Values)
            {
                ListViewItem item = new ListViewItem(properties.m_Visual.Name);
                item.Name = properties.m_Visual.Name;
                UpdateListItem(item, properties);
                m_VisualResourceList.Items.Add(item);
            }
            m_VisualResourceList.EndUpdate();
            m_InstanceManager.CurrentResources.Clear();
            UpdateStats();
        }

        /// <summary>
        /// Refreshes the icons and sub-items of every row.
        /// </summary>
        private void UpdateListImages()
        {
            foreach (ListViewItem item in m_VisualResourceList.Items)
            {
                InstanceProperties properties;
                if (m_InstanceManager.Resources.TryGetValue(item.Name, out properties))
                    UpdateListItem(item, properties);
            }
        }

        /// <summary>
        /// The mode has stopped on its own: its button is unchecked without activating anything.
        /// </summary>
        public void DisableInteractionModeNoNotify(AlnoTix.IInteractionMode mode)
        {
            if (mode != null && mode.Button != null)
                mode.Button.Checked = false;
        }
    }
}
