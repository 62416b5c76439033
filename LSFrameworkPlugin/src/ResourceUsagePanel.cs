/*
 * Lists every resource of the resource manager in a details ListView and keeps the list current.
 * The constructor builds the list and subscribes to ResourcesUpdated, which refills it. A
 * double-click hands the chosen resource to the content browser panel, and Dispose removes the
 * subscription.
 */
using System;
using System.Windows.Forms;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// View > Resources usage: every resource of the loaded module with its type and package;
    /// double-clicking one shows it in the content browser.
    /// </summary>
    public class ResourceUsagePanel : AlnoTix.DockContent
    {
        private ListView m_List;

        public ResourceUsagePanel()
        {
            Name = "ResourceUsagePanel";
            Text = "Resources usage";

            m_List = new ListView();
            m_List.Dock = DockStyle.Fill;
            m_List.View = View.Details;
            m_List.FullRowSelect = true;
            m_List.Columns.Add("Name", 200);
            m_List.Columns.Add("Type", 120);
            m_List.Columns.Add("Package", 160);
            m_List.DoubleClick += OnItemDoubleClick;
            Controls.Add(m_List);

            // Dispose must remove this subscription, or the manager's event keeps the panel alive
            // and refills a disposed list.
            ResourceManager.Instance.ResourcesUpdated += OnResourcesUpdated;
            FillList();
        }

        private void FillList()
        {
            // Clearing and refilling between BeginUpdate and EndUpdate redraws once rather than
            // once per item. The whole list is rebuilt on every update.
            m_List.BeginUpdate();
            m_List.Items.Clear();
            foreach (Resource resource in ResourceManager.Instance.GetResources().Values)
            {
                ListViewItem item = new ListViewItem(new string[] { resource.Name, resource.TypeId, resource.PackageName });
                // The Tag holds the resource itself, so the double-click handler reads it back
                // without a lookup by name.
                item.Tag = resource;
                m_List.Items.Add(item);
            }
            m_List.EndUpdate();
        }

        private void OnResourcesUpdated(object sender, EventArgs e)
        {
            FillList();
        }

        private void OnItemDoubleClick(object sender, EventArgs e)
        {
            // A double-click with nothing selected does nothing.
            if (m_List.SelectedItems.Count == 0)
                return;
            Resource resource = (Resource)m_List.SelectedItems[0].Tag;
            ContentBrowser browser = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>().GetPanel<ContentBrowser>();
            // With no content browser panel the double-click is ignored.
            if (browser != null)
            {
                browser.Show();
                // The package is selected first, then the resource is picked by name.
                browser.SelectPackage(resource.PackageName);
                browser.SelectResource(resource.Name);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                ResourceManager.Instance.ResourcesUpdated -= OnResourcesUpdated;
            base.Dispose(disposing);
        }
    }
}
