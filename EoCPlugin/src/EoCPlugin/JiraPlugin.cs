using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using AlnoTix;

namespace EoCPlugin
{
    /// <summary>
    /// Bug reports for the issue tracker: the properties marked [Jira] of the chosen objects are
    /// written into a ticket text that goes to the clipboard, to be pasted into a new ticket.
    /// </summary>
    public class JiraPlugin : IPlugin, IJiraHelper
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Init()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Start()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Stop()
        {
            return true;
        }

        /// <summary>
        /// The ticket text: per object a header and one "name: value" line per [Jira] property
        /// that the property's converter lets through.
        /// </summary>
        public static string BuildTicket(IEnumerable<object> objects)
        {
            StringBuilder text = new StringBuilder();
            foreach (object obj in objects)
            {
                EditableObject editable = obj as EditableObject;
                text.AppendLine(editable != null ? editable.Name + " (" + editable.GUID + ")" : obj.ToString());
                foreach (PropertyInfo property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    JiraAttribute jira = (JiraAttribute)Attribute.GetCustomAttribute(property, typeof(JiraAttribute));
                    if (jira == null || !jira.ShouldSerialize(obj) || property.GetIndexParameters().Length > 0)
                        continue;
                    text.AppendLine("  " + property.Name + ": " + property.GetValue(obj, null));
                }
            }
            return text.ToString();
        }

        public void ContentBrowserJiraTicketClicked(ListView listView)
        {
            List<object> objects = new List<object>();
            foreach (ListViewItem item in listView.SelectedItems)
                objects.Add(item.Tag ?? item.Text);
            CopyTicket(objects);
        }

        public void AddJiraMenuItemEntityPanel(List<Entity> selected, ToolStripItemCollection items, string panelName)
        {
            ToolStripMenuItem item = new ToolStripMenuItem("Copy Jira ticket");
            item.Click += (sender, e) => CopyTicket(selected.ConvertAll(entity => (object)entity));
            items.Add(item);
        }

        private static void CopyTicket(List<object> objects)
        {
            if (objects.Count > 0)
                Clipboard.SetText(BuildTicket(objects));
        }
    }
}
