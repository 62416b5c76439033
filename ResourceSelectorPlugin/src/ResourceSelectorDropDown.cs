/*
 * Fills a borderless list, hosted in a tool strip drop-down, with every loaded resource of type
 * TResource and stores the user's pick in ActiveResource. Show rebuilds the list from
 * ResourceManager on every opening, so resources loaded since the last opening appear. A click or
 * the Enter key runs Pick, which writes the property and closes the drop-down.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DortaLor;

namespace ResourceSelectorPlugin
{
    /// <summary>
    /// Drop-down that lists the loaded resources of one type by name; picking one sets
    /// ActiveResource and closes it. "(none)" clears the choice.
    /// </summary>
    public class ResourceSelectorDropDown<TResource> : ToolStripDropDown where TResource : Resource
    {
        private const string NoneItem = "(none)";
        private readonly ListBox list = new ListBox { IntegralHeight = false, Size = new Size(260, 300), BorderStyle = BorderStyle.None };

        public ResourceSelectorDropDown()
        {
            AutoSize = false;
            Size = list.Size;
            Padding = Padding.Empty;
            Items.Add(new ToolStripControlHost(list) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false, Size = list.Size });
            list.Click += (sender, args) => Pick();
            list.KeyDown += (sender, args) => { if (args.KeyCode == Keys.Enter) Pick(); };
        }

        public TResource ActiveResource { get; set; }

        public bool IsShown
        {
            get { return Visible; }
        }

        public new void Show(Control control, Point screenLocation)
        {
            list.Items.Clear();
            list.Items.Add(NoneItem);
            var resources = ResourceManager.Instance.GetResources().Values.OfType<TResource>().OrderBy(r => r.Name).ToList();
            resources.ForEach(r => list.Items.Add(new Entry(r)));
            // Row 0 is the "(none)" row, so every entry sits one below its sorted position: the
            // third resource is row 3. An active resource that is no longer loaded gives IndexOf
            // -1, which lands on row 0.
            list.SelectedIndex = ActiveResource == null ? 0 : resources.IndexOf(ActiveResource) + 1;
            base.Show(screenLocation);
        }

        private void Pick()
        {
            // The "(none)" row holds a plain string, so the cast yields null and the choice is
            // cleared; the same happens when no row is selected.
            ActiveResource = (list.SelectedItem as Entry)?.Resource;
            Close(ToolStripDropDownCloseReason.ItemClicked);
        }

        private sealed class Entry
        {
            public readonly TResource Resource;

            public Entry(TResource resource)
            {
                Resource = resource;
            }

            public override string ToString()
            {
                return Resource.Name;
            }
        }
    }
}
