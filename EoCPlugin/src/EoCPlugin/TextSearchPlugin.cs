/*
 * Adds a Tools menu entry that opens a non-modal search window. Pressing Enter runs Search over
 * every entity controller and lists each hit with the property that matched; double-clicking a
 * single result makes that object the only selection. Search uses reflection over each entity's
 * public instance string properties, so any readable string property can match, not only the name.
 * Each entity appears at most once, with the first matching property found.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AlnoTix;

namespace EoCPlugin
{
    /// <summary>
    /// "Tools/Text Search...": finds the level's objects whose name or any text property holds
    /// the searched text; double-clicking a result selects the object.
    /// </summary>
    public class TextSearchPlugin : IPlugin
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Init()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Start()
        {
            MenuBarService menu = ToolFramework.Instance.ServiceManagerInstance.GetService<MenuBarService>();
            if (menu != null)
                menu.AddSubMenuItem("Tools", new ToolStripMenuItem("Text Search...", null, ShowSearch));
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Stop()
        {
            return true;
        }

        /// <summary>
        /// The objects with a name or a readable string property that contains the text (case
        /// ignored), each with the property that matched.
        /// </summary>
        public static List<KeyValuePair<Entity, string>> Search(IEnumerable<EntityController> controllers, string text)
        {
            List<KeyValuePair<Entity, string>> results = new List<KeyValuePair<Entity, string>>();
            // Null or empty text returns no results; an empty string would otherwise match every
            // property, because IndexOf finds it at 0.
            if (string.IsNullOrEmpty(text))
                return results;
            foreach (EntityController controller in controllers)
            {
                foreach (Entity entity in controller.Objects.Values)
                {
                    // Reflection does not guarantee property order, so the property reported for
                    // an entity that matches in several places can vary.
                    foreach (PropertyInfo property in entity.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    {
                        // Skips properties that are not strings, properties that cannot be read,
                        // and indexers, which GetValue with no index arguments cannot read.
                        if (property.PropertyType != typeof(string) || !property.CanRead || property.GetIndexParameters().Length > 0)
                            continue;
                        string value;
                        try
                        {
                            // An exception thrown by a getter arrives wrapped in
                            // TargetInvocationException and skips only that property.
                            value = property.GetValue(entity, null) as string;
                        }
                        catch (TargetInvocationException)
                        {
                            continue;
                        }
                        // Ordinal, case-ignoring containment: "door" matches "Old_Door_01".
                        if (value != null && value.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            results.Add(new KeyValuePair<Entity, string>(entity, property.Name));
                            // Leaves the property loop, so each entity is added once.
                            break;
                        }
                    }
                }
            }
            return results;
        }

        private void ShowSearch(object sender, EventArgs e)
        {
            // Each menu click opens a new window.
            Form form = new Form { Text = "Text Search", ClientSize = new Size(420, 360) };
            TextBox query = new TextBox { Dock = DockStyle.Top };
            ListView results = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            results.Columns.Add("Object", 240);
            results.Columns.Add("Property", 140);
            query.KeyDown += (s, args) =>
            {
                if (args.KeyCode != Keys.Enter)
                    return;
                // Every Enter replaces the previous results, and the search runs on the UI thread.
                results.Items.Clear();
                foreach (KeyValuePair<Entity, string> result in Search(EntityController.AllControllers, query.Text))
                {
                    // The entity is kept in Tag so that a double-click can select it.
                    ListViewItem item = new ListViewItem(new[] { result.Key.Name, result.Value }) { Tag = result.Key };
                    results.Items.Add(item);
                }
            };
            results.DoubleClick += (s, args) =>
            {
                if (results.SelectedItems.Count == 1)
                {
                    SelectionManager.Instance.DeselectAll(this, true);
                    // The stored entity is cast to ISelectable for the selection manager.
                    SelectionManager.Instance.Select(this, (ISelectable)results.SelectedItems[0].Tag, true);
                }
            };
            form.Controls.Add(results);
            // Adding the Fill list before the Top box lets the box take its strip first, so the
            // list fills the rest.
            form.Controls.Add(query);
            form.Show(ToolFramework.Instance.MainForm);
        }
    }
}
