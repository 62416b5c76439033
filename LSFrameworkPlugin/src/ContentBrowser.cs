/*
 * Shows the resource bank as a two-pane browser: a sorted tree of packages, and for the chosen
 * package a detail list of its resources with name, type and source file. Whenever the resource
 * manager raises ResourcesUpdated, the tree is rebuilt and the chosen package is kept by name.
 * Picking a tree node refills the list, and picking list items passes them to the resource manager
 * and to the editor's selection. Double-click or Open raises the opening events for the first
 * chosen resource, Add runs the import wizard for each file, and Remove asks before handing the
 * chosen resources to the resource manager. Every list item carries its Resource in Tag, and every
 * tree node carries its ResourcePackage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Carries the resource that the browser asks the editors to open; it is always the first
    /// selected list item.
    /// </summary>
    public class OpenInEditorRequestedEventArgs : EventArgs
    {
        private readonly Resource m_Resource;

        public OpenInEditorRequestedEventArgs(Resource resource)
        {
            m_Resource = resource;
        }

        public Resource Resource
        {
            get { return m_Resource; }
        }
    }

    /// <summary>
    /// Signature of the OpenInEditorRequested event; handlers read the resource from e.Resource.
    /// </summary>
    public delegate void OpenInEditorRequestedHandler(object sender, OpenInEditorRequestedEventArgs e);

    /// <summary>
    /// The resource browser panel ("ContentBrowserPanel"): the packages of the loaded module on the
    /// left, the resources of the chosen package on the right. Double-clicking a resource asks the
    /// editors to open it.
    /// </summary>
    public partial class ContentBrowser : AlnoTix.DockContent
    {
        /// <summary>
        /// Raised for every opened resource, after EffectResourceOpening and before
        /// AnimationBlueprintResourceOpening.
        /// </summary>
        public event OpenInEditorRequestedHandler OpenInEditorRequested;
        public event EffectResourceOpeningHandler EffectResourceOpening;
        public event AnimationBlueprintResourceOpeningHandler AnimationBlueprintResourceOpening;

        /// <summary>
        /// Number of icons that Resource.ImageIndex can name.
        /// </summary>
        private const int IconCount = 15;

        /// <summary>
        /// Holds the package tree in its left panel and the resource list in its right panel.
        /// </summary>
        private SplitContainer m_Split;
        private TreeView m_TreeView;
        private ListView m_ListView;
        private ToolStrip m_ToolStrip;
        /// <summary>
        /// The list's small image list, filled with IconCount empty 16×16 bitmaps so that every
        /// index from 0 to 14 exists when an item sets its ImageIndex.
        /// </summary>
        private ImageList m_Icons;

        /// <summary>
        /// Builds the controls, names the dock panel and subscribes to ResourcesUpdated; Dispose
        /// removes that subscription again.
        /// </summary>
        public ContentBrowser()
        {
            InitializeComponent();
            Name = "ContentBrowserPanel";
            Text = "Content Browser";
            // With HideOnClose, closing the panel only hides it, so the same instance and its
            // subscription survive until disposal.
            HideOnClose = true;
            ResourceManager.Instance.ResourcesUpdated += OnResourcesUpdated;
        }

        private void InitializeComponent()
        {
            m_Icons = new ImageList();
            m_Icons.ImageSize = new Size(16, 16);
            for (int i = 0; i < IconCount; ++i)
            {
                m_Icons.Images.Add(new Bitmap(16, 16));
            }

            m_TreeView = new TreeView();
            m_TreeView.Dock = DockStyle.Fill;
            m_TreeView.HideSelection = false;
            m_TreeView.Sorted = true;
            m_TreeView.AfterSelect += OnPackageSelected;

            m_ListView = new ListView();
            m_ListView.Dock = DockStyle.Fill;
            m_ListView.View = View.Details;
            m_ListView.FullRowSelect = true;
            m_ListView.HideSelection = false;
            m_ListView.SmallImageList = m_Icons;
            m_ListView.Columns.Add("Name", 200);
            m_ListView.Columns.Add("Type", 120);
            m_ListView.Columns.Add("Source", 300);
            m_ListView.SelectedIndexChanged += OnResourceSelectionChanged;
            m_ListView.DoubleClick += OnResourceDoubleClick;

            m_Split = new SplitContainer();
            m_Split.Dock = DockStyle.Fill;
            m_Split.Panel1.Controls.Add(m_TreeView);
            m_Split.Panel2.Controls.Add(m_ListView);

            m_ToolStrip = new ToolStrip();
            m_ToolStrip.Items.Add(new ToolStripButton("Add...", null, OnAddResource));
            m_ToolStrip.Items.Add(new ToolStripButton("Remove", null, OnRemoveResources));
            m_ToolStrip.Items.Add(new ToolStripButton("Open", null, OnResourceDoubleClick));
            m_ToolStrip.Items.Add(new ToolStripButton("Refresh", null, (s, e) => ResourceManager.Instance.FlagResourcesUpdated()));

            Controls.Add(m_Split);
            Controls.Add(m_ToolStrip);
            ClientSize = new Size(640, 400);
        }

        /// <summary>
        /// Rebuilds the package tree from the resource bank, keeping the chosen package.
        /// </summary>
        public void RefreshTreeView()
        {
            // The chosen name is read before Nodes.Clear, which drops the selection.
            string selected = FirstActivePackage;
            m_TreeView.BeginUpdate();
            m_TreeView.Nodes.Clear();
            foreach (ResourcePackage package in ResourceManager.Instance.ResourceBank.GetPackageList().Values)
            {
                // Each node uses the package name as both key and text, so Nodes.Find and
                // FirstActivePackage can work by name.
                TreeNode node = m_TreeView.Nodes.Add(package.GetName(), package.GetName());
                node.Tag = package;
            }
            m_TreeView.EndUpdate();

            // If a package was chosen, SelectPackage finds it by name again and refills the list;
            // if none was chosen, the list is emptied.
            if (selected != null)
                SelectPackage(selected);
            else
                FillResourceList(null);
        }

        /// <summary>
        /// The name of the package shown, or null when none is chosen.
        /// </summary>
        public string FirstActivePackage
        {
            get
            {
                TreeNode node = m_TreeView.SelectedNode;
                // Returns the node key, which RefreshTreeView sets to the package name.
                return node != null ? node.Name : null;
            }
        }

        public void SelectPackage(string name)
        {
            // Searches only the top-level nodes, which are the only nodes the tree has; an unknown
            // name changes neither tree nor list.
            TreeNode[] nodes = m_TreeView.Nodes.Find(name, false);
            if (nodes.Length > 0)
            {
                m_TreeView.SelectedNode = nodes[0];
                // Fills the list directly as well as through the AfterSelect handler, so the list
                // matches the tree after a programmatic selection.
                FillResourceList(nodes[0].Tag as ResourcePackage);
            }
        }

        /// <summary>
        /// Selects the resources of that name in the shown package.
        /// </summary>
        public void SelectResource(string name)
        {
            // Clears first, so only matches stay selected; several items with the same name are
            // all selected, and no match leaves nothing selected. Each change raises
            // SelectedIndexChanged.
            m_ListView.SelectedItems.Clear();
            foreach (ListViewItem item in m_ListView.Items)
            {
                if (((Resource)item.Tag).Name == name)
                {
                    item.Selected = true;
                    item.EnsureVisible();
                }
            }
        }

        public List<ISelectable> SelectedObjects
        {
            get
            {
                // Builds a new list on every read, so callers may keep or change it without
                // touching the view.
                List<ISelectable> selected = new List<ISelectable>();
                foreach (ListViewItem item in m_ListView.SelectedItems)
                {
                    selected.Add((Resource)item.Tag);
                }
                return selected;
            }
        }

        private void FillResourceList(ResourcePackage package)
        {
            m_ListView.BeginUpdate();
            m_ListView.Items.Clear();
            // A null package leaves the list empty; BeginUpdate and EndUpdate keep it from
            // repainting after each added item.
            if (package != null)
            {
                foreach (Resource resource in package.GetResources())
                {
                    ListViewItem item = new ListViewItem(new string[] { resource.Name, resource.TypeId, resource.SourceFile });
                    // ImageIndex indexes m_Icons, which holds IconCount images.
                    item.ImageIndex = resource.ImageIndex;
                    item.Tag = resource;
                    m_ListView.Items.Add(item);
                }
            }
            m_ListView.EndUpdate();
        }

        private void OnResourcesUpdated(object sender, EventArgs e)
        {
            RefreshTreeView();
        }

        private void OnPackageSelected(object sender, TreeViewEventArgs e)
        {
            // A node without a ResourcePackage tag, or no node at all, empties the list.
            FillResourceList(e.Node != null ? e.Node.Tag as ResourcePackage : null);
        }

        private void OnResourceSelectionChanged(object sender, EventArgs e)
        {
            List<Resource> selected = new List<Resource>();
            foreach (ListViewItem item in m_ListView.SelectedItems)
            {
                selected.Add((Resource)item.Tag);
            }
            // The resource manager always gets the current selection, including an empty one.
            ResourceManager.Instance.SelectedResources = selected;
            // The chosen resources become the editor's selection, which the sound control, the
            // preview and the property panels follow; emptying the list leaves it as it is.
            if (selected.Count > 0)
                SelectionManager.Instance.Select(this, selected.ConvertAll(resource => (ISelectable)resource), false);
        }

        /// <summary>
        /// Effects are announced first, so their previewer can take them; then every editor is
        /// asked to open the resource. An animation blueprint is announced after that, once the
        /// blueprint editor has opened its document, which its assignment panel then shows.
        /// </summary>
        private void OnResourceDoubleClick(object sender, EventArgs e)
        {
            // Returns when nothing is selected; with several selected, only the first is opened.
            if (m_ListView.SelectedItems.Count == 0)
                return;

            Resource resource = (Resource)m_ListView.SelectedItems[0].Tag;

            EffectResource effect = resource as EffectResource;
            if (effect != null && EffectResourceOpening != null)
                EffectResourceOpening(this, new EffectResourceOpeningEventArgs(effect));

            if (OpenInEditorRequested != null)
                OpenInEditorRequested(this, new OpenInEditorRequestedEventArgs(resource));

            AnimationBlueprintResource blueprint = resource as AnimationBlueprintResource;
            if (blueprint != null && AnimationBlueprintResourceOpening != null)
                AnimationBlueprintResourceOpening(this, new AnimationBlueprintResourceOpeningEventArgs(blueprint));
        }

        /// <summary>
        /// The resource type that a source file of this extension is imported as; a .gr2 is an
        /// animation where the user picked animations, a visual otherwise.
        /// </summary>
        public static bool TryGetImportType(string fileName, bool animation, out ls.EResourceType type)
        {
            // The extension is lowercased, so "Hero.GR2" and the dialog's "*.charScript" both
            // match; a name without an extension yields "" and falls to default.
            switch (System.IO.Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".gr2": type = animation ? ls.EResourceType.ANIMATION : ls.EResourceType.VISUAL; return true;
                case ".dds": type = ls.EResourceType.TEXTURE; return true;
                case ".lsm": type = ls.EResourceType.MATERIAL; return true;
                case ".bullet":
                case ".raw": type = ls.EResourceType.PHYSICS; return true;
                case ".fxb": type = ls.EResourceType.EFFECT; return true;
                case ".wav": type = ls.EResourceType.SOUND; return true;
                case ".charscript":
                case ".itemscript":
                case ".gamescript": type = ls.EResourceType.SCRIPT; return true;
                // For an unknown extension the out value is VISUAL but the method returns false,
                // and OnAddResource skips the file.
                default: type = ls.EResourceType.VISUAL; return false;
            }
        }

        private void OnAddResource(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Multiselect = true;
                // FilterIndex counts from 1, so index 2 is the "Animations" entry; choosing it
                // makes every .gr2 import as an animation instead of a visual.
                dialog.Filter = "Resources (*.gr2;*.dds;*.lsm;*.bullet;*.raw;*.fxb;*.wav;*.charScript;*.itemScript;*.gameScript)|*.gr2;*.dds;*.lsm;*.bullet;*.raw;*.fxb;*.wav;*.charScript;*.itemScript;*.gameScript|Animations (*.gr2)|*.gr2";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;

                // The wizard is preset to the package chosen in the tree, if there is one.
                string package = FirstActivePackage;
                bool forAll = false;
                foreach (string file in dialog.FileNames)
                {
                    ls.EResourceType type;
                    // Files with an unsupported extension are skipped without a message.
                    if (!TryGetImportType(file, dialog.FilterIndex == 2, out type))
                        continue;
                    using (ImportResourceWizard wizard = new ImportResourceWizard(type, file, new ImportResourceExtraData()))
                    {
                        if (package != null)
                            wizard.SelectedPackage = package;
                        // After its Ok For All the other files go to that package without asking.
                        if (forAll)
                            wizard.OnBtnOKClick(this, EventArgs.Empty);
                        else if (wizard.ShowDialog(this) == DialogResult.Yes)
                        {
                            // A Yes result from the wizard means Ok For All: the package it picked
                            // is used for the remaining files.
                            forAll = true;
                            package = wizard.SelectedPackage;
                        }
                    }
                }
            }
        }

        private void OnRemoveResources(object sender, EventArgs e)
        {
            List<Resource> resources = new List<Resource>();
            foreach (ListViewItem item in m_ListView.SelectedItems)
            {
                resources.Add((Resource)item.Tag);
            }
            // The question is asked only when something is selected, and removal happens only on
            // OK.
            if (resources.Count > 0 && MessageBox.Show(this, "Remove the selected resources?", "Remove resources", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                ResourceManager.Instance.RemoveResources(resources);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribes from the singleton, so the manager no longer holds or calls into the
            // disposed panel.
            if (disposing)
                ResourceManager.Instance.ResourcesUpdated -= OnResourcesUpdated;
            base.Dispose(disposing);
        }
    }
}
