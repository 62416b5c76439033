/*
 * Shows story script items as a tree in a dockable panel, with a filter box above it and a context
 * menu on each node. AddScriptItem builds nodes from items and stores each item in its node's Tag,
 * which FindNode, the drop, delete, double-click and copy handlers read back. Filter edits and
 * successful drops hand control to StoryEditorBackend.Instance.FillFileExplorer to refill the
 * tree, while menu actions either act on the selected node's item directly or forward to the
 * backend. Parent nodes must exist before their children, which AddScriptItem ensures by adding
 * ancestors root first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace StoryPlugin
{
    public class StoryEditorFileExplorer : AlnoTix.DockContent
    {
        private System.Windows.Forms.TableLayoutPanel tlpMainLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel tlpOptionLayoutPanel;
        private System.Windows.Forms.TextBox txtFilterBox;
        private System.Windows.Forms.Button btnClearFilterText;
        private System.Windows.Forms.ImageList ilImages;
        private System.Windows.Forms.TreeView tvFileView;
        /// <summary>
        /// Owns the image list and the context menu, so Dispose releases both through this
        /// container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddNewItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddNewSubItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiDeleteItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiReloadItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiRevertItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiCopyToMod;
        /// <summary>
        /// One menu instance is shared by the tree and by every node AddScriptItem creates.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip cmsNodeContexMenu;

        public StoryEditorFileExplorer()
        {
            // All control fields are created here, so every other member depends on this call
            // having run first.
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit Dispose, not from a finalizer pass.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Builds a one-column layout: a fixed 40-pixel row for the filter box and clear button,
        /// and the tree filling the rest. Layout stays suspended until every control is configured,
        /// then resumes once.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StoryEditorFileExplorer));
            this.tlpMainLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.tlpOptionLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.txtFilterBox = new System.Windows.Forms.TextBox();
            this.btnClearFilterText = new System.Windows.Forms.Button();
            this.ilImages = new System.Windows.Forms.ImageList(this.components);
            this.tvFileView = new System.Windows.Forms.TreeView();
            this.cmsNodeContexMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiAddNewItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddNewSubItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDeleteItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiReloadItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiRevertItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCopyToMod = new System.Windows.Forms.ToolStripMenuItem();
            this.tlpMainLayoutPanel.SuspendLayout();
            this.tlpOptionLayoutPanel.SuspendLayout();
            this.cmsNodeContexMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpMainLayoutPanel
            // 
            this.tlpMainLayoutPanel.ColumnCount = 1;
            this.tlpMainLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMainLayoutPanel.Controls.Add(this.tlpOptionLayoutPanel, 0, 0);
            this.tlpMainLayoutPanel.Controls.Add(this.tvFileView, 0, 1);
            this.tlpMainLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMainLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tlpMainLayoutPanel.Name = "tlpMainLayoutPanel";
            this.tlpMainLayoutPanel.RowCount = 2;
            this.tlpMainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tlpMainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMainLayoutPanel.Size = new System.Drawing.Size(291, 353);
            this.tlpMainLayoutPanel.TabIndex = 0;
            // 
            // tlpOptionLayoutPanel
            // 
            this.tlpOptionLayoutPanel.ColumnCount = 2;
            this.tlpOptionLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 82.06687F));
            this.tlpOptionLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 17.93313F));
            this.tlpOptionLayoutPanel.Controls.Add(this.txtFilterBox, 0, 0);
            this.tlpOptionLayoutPanel.Controls.Add(this.btnClearFilterText, 1, 0);
            this.tlpOptionLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpOptionLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this.tlpOptionLayoutPanel.Name = "tlpOptionLayoutPanel";
            this.tlpOptionLayoutPanel.RowCount = 1;
            this.tlpOptionLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpOptionLayoutPanel.Size = new System.Drawing.Size(285, 34);
            this.tlpOptionLayoutPanel.TabIndex = 0;
            // 
            // txtFilterBox
            // 
            this.txtFilterBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtFilterBox.Location = new System.Drawing.Point(3, 3);
            this.txtFilterBox.Name = "txtFilterBox";
            this.txtFilterBox.Size = new System.Drawing.Size(227, 20);
            this.txtFilterBox.TabIndex = 0;
            this.txtFilterBox.TextChanged += new System.EventHandler(this.OnFilterBoxTextChanged);
            // 
            // btnClearFilterText
            // 
            this.btnClearFilterText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnClearFilterText.ImageIndex = 0;
            this.btnClearFilterText.ImageList = this.ilImages;
            this.btnClearFilterText.Location = new System.Drawing.Point(236, 3);
            this.btnClearFilterText.Name = "btnClearFilterText";
            this.btnClearFilterText.Size = new System.Drawing.Size(46, 28);
            this.btnClearFilterText.TabIndex = 1;
            this.btnClearFilterText.UseVisualStyleBackColor = true;
            this.btnClearFilterText.Click += new System.EventHandler(this.OnClearFilterTextClicked);
            // 
            // ilImages
            // 
            this.ilImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilImages.ImageStream")));
            this.ilImages.TransparentColor = System.Drawing.Color.Transparent;
            this.ilImages.Images.SetKeyName(0, "Clear.png");
            // 
            // cmsNodeContexMenu
            // 
            this.cmsNodeContexMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAddNewItem,
            this.tsmiAddNewSubItem,
            this.tsmiDeleteItem,
            this.tsmiRevertItem,
            this.tsmiReloadItem,
            this.tsmiCopyToMod});
            this.cmsNodeContexMenu.Name = "cmsNodeContexMenu";
            this.cmsNodeContexMenu.Size = new System.Drawing.Size(183, 70);
            this.cmsNodeContexMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // tsmiAddNewItem
            // 
            this.tsmiAddNewItem.Name = "tsmiAddNewItem";
            this.tsmiAddNewItem.Size = new System.Drawing.Size(182, 22);
            this.tsmiAddNewItem.Text = "Add New Item...";
            this.tsmiAddNewItem.Click += new System.EventHandler(this.OnAddNewItemClicked);
            // 
            // tsmiDeleteItem
            // 
            this.tsmiDeleteItem.Name = "tsmiDeleteItem";
            this.tsmiDeleteItem.Size = new System.Drawing.Size(182, 22);
            this.tsmiDeleteItem.Text = "Delete";
            this.tsmiDeleteItem.Enabled = true;
            this.tsmiDeleteItem.Click += new System.EventHandler(this.OnDeleteItemClicked);
            // 
            // tsmiAddNewSubItem
            // 
            this.tsmiAddNewSubItem.Name = "tsmiAddNewSubItem";
            this.tsmiAddNewSubItem.Size = new System.Drawing.Size(182, 22);
            this.tsmiAddNewSubItem.Text = "Add New Sub Item...";
            this.tsmiAddNewSubItem.Enabled = false;
            this.tsmiAddNewSubItem.Click += new System.EventHandler(this.OnAddNewSubItemClicked);
            // 
            // tsmiReloadItem
            // 
            this.tsmiReloadItem.Name = "tsmiReloadItem";
            this.tsmiReloadItem.Size = new System.Drawing.Size(182, 22);
            this.tsmiReloadItem.Text = "Reload";
            this.tsmiReloadItem.Enabled = true;
            this.tsmiReloadItem.Click += new System.EventHandler(this.OnReloadItemClicked);
            // 
            // tsmiRevertItem
            // 
            this.tsmiRevertItem.Name = "tsmiRevertItem";
            this.tsmiRevertItem.Size = new System.Drawing.Size(182, 22);
            this.tsmiRevertItem.Text = "Revert";
            this.tsmiRevertItem.Enabled = true;
            this.tsmiRevertItem.Click += new System.EventHandler(this.OnRevertItemClicked);
            // 
            // tsmiCopyToMod
            // 
            this.tsmiCopyToMod.Name = "tsmiCopyToMod";
            this.tsmiCopyToMod.Size = new System.Drawing.Size(182, 22);
            this.tsmiCopyToMod.Text = "Copy to my mod...";
            this.tsmiCopyToMod.Enabled = true;
            this.tsmiCopyToMod.Click += new System.EventHandler(this.OnCopyToModClicked);
            // 
            // tvFileView
            // 
            this.tvFileView.AllowDrop = true;
            this.tvFileView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvFileView.Location = new System.Drawing.Point(3, 43);
            this.tvFileView.Name = "tvFileView";
            this.tvFileView.Size = new System.Drawing.Size(285, 307);
            this.tvFileView.TabIndex = 1;
            this.tvFileView.ContextMenuStrip = this.cmsNodeContexMenu;
            this.tvFileView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.OnNodeMouseClicked);
            this.tvFileView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.OnNodeDoubleClicked);
            this.tvFileView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnFileViewBeforeExpand);
            this.tvFileView.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnFileViewBeforeCollapse);
            this.tvFileView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.OnFileViewItemDrag);
            this.tvFileView.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnFileViewDragDrop);
            this.tvFileView.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnFileViewDragEnter);
            this.tvFileView.DragOver += new System.Windows.Forms.DragEventHandler(this.OnFileViewDragOver);
            // 
            // StoryEditorFileExplorer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(291, 353);
            this.Controls.Add(this.tlpMainLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "StoryEditorFileExplorer";
            this.tlpMainLayoutPanel.ResumeLayout(false);
            this.tlpOptionLayoutPanel.ResumeLayout(false);
            this.cmsNodeContexMenu.ResumeLayout(false);
            this.tlpOptionLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Adds the item together with any ancestors that are not yet in the tree; ancestors
        /// already shown are reused, and a null item adds nothing.
        /// </summary>
        public void AddScriptItem(StoryEditorScriptItem item)
        {
            // Holds the node resolved for the current stack entry, whether found or newly created.
            TreeNode node = null;

            // build a stack containing all required parent nodes ordered by "direct child parent relation"
            Stack<StoryEditorScriptItem> treeStack = new Stack<StoryEditorScriptItem>();
            // Walking Parent pushes the item first and its root last, so popping yields root first
            // and each parent node exists before its child is added. Example: C under B under A
            // pushes C, B, A and pops A, B, C.
            StoryEditorScriptItem parent = item;
            // A null item leaves the stack empty, so no node is added, but the update pair below
            // still runs.
            if (item != null)
            {
                do
                {
                    treeStack.Push(parent);
                    // The loop ends only when Parent returns null, so the item's ancestor chain
                    // must end in a root.
                    parent = parent.Parent;
                } while (parent != null);
            }

            // add node hierarchically
            TreeNode parentNode = null;
            // Repainting stays suspended while nodes are added; EndUpdate below runs even when the
            // stack is empty.
            this.tvFileView.BeginUpdate();
            if (treeStack.Count > 0)
            {
                do
                {
                    // Each pop is the next level down, so parentNode always refers to the node of
                    // the item just above it.
                    StoryEditorScriptItem scriptItem = treeStack.Pop();

                    // already loaded parents can be skipped
                    node = FindNode(scriptItem);
                    // FindNode matches by reference on Tag, so a different item object with the
                    // same name gets its own node.
                    if (node == null)
                    {
                        // create node
                        TreeNode treeNode = null;
                        // Both branches currently build a plain TreeNode with the item's name as
                        // text.
                        if (scriptItem.IsFilter)
                        {
                            node = treeNode = CreateFilterNode(scriptItem.Name);
                        }
                        else
                        {
                            node = treeNode = CreateScriptNode(scriptItem.Name);
                        }

                        // store scriptitem object as tag inside node
                        treeNode.Tag = scriptItem;
                        // The node carries the same menu as the tree, so a right-click on the node
                        // opens it too.
                        treeNode.ContextMenuStrip = this.cmsNodeContexMenu;

                        // Items not owned are shaded light gray; OnCopyToModClicked turns the node
                        // white once the item is taken into the mod.
                        if (!scriptItem.Owner)
                        {
                            Color c = Color.LightGray;
                            treeNode.BackColor = c;
                        }

                        // add child to parent treenode
                        if (parentNode != null)
                        {
                            // Reached only when the parent was found or created one step earlier.
                            parentNode.Nodes.Add(treeNode);
                        }
                        else
                        {
                            // Only the first popped item, the root with no parent, lands at top
                            // level.
                            this.tvFileView.Nodes.Add(treeNode);
                        }
                    }

                    // set new parent
                    parentNode = node;

                } while (treeStack.Count > 0);
            }
            // With BeginUpdate/EndUpdate of this class wrapped around several calls, TreeView
            // counts the nested pairs and repaints only after the outermost EndUpdate.
            this.tvFileView.EndUpdate();
        }


        /// <summary>
        /// Removes every node and its Tag, so FindNode returns null for all items until they are
        /// added again.
        /// </summary>
        public void ClearNodes()
        {
            this.tvFileView.Nodes.Clear();
        }

        /// <summary>
        /// Expands every level, including nodes added under collapsed parents.
        /// </summary>
        public void ExpandAllNodes()
        {
            this.tvFileView.ExpandAll();
        }

        /// <summary>
        /// Lets callers batch several AddScriptItem calls under one repaint suspension.
        /// </summary>
        public void BeginUpdate()
        {
            this.tvFileView.BeginUpdate();
        }

        /// <summary>
        /// Must pair with a prior BeginUpdate, or the tree stays frozen.
        /// </summary>
        public void EndUpdate()
        {
            this.tvFileView.EndUpdate();
        }

        /// <summary>
        /// Read-only view of the box's current text, not of the last filter the backend applied.
        /// </summary>
        public String FilterText { get { return this.txtFilterBox.Text; } }

        #region Winforms-Events
        private void OnClearFilterTextClicked(object sender, EventArgs e)
        {
            // Setting the text goes through TextChanged, so the tree refill happens there and not
            // here.
            this.txtFilterBox.Text = "";
        }

        /// <summary>
        /// Every edit refills the whole tree through the backend with the current text; clearing
        /// the box also lands here and refills unfiltered.
        /// </summary>
        private void OnFilterBoxTextChanged(object sender, EventArgs e)
        {
            StoryEditorBackend.Instance.FillFileExplorer(this.txtFilterBox.Text);
        }

        private void OnContextMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TreeView tv = this.tvFileView;
            // Only a menu opened on the tree updates the state; opened elsewhere, the sub item
            // keeps its last Enabled value.
            if (this.cmsNodeContexMenu.SourceControl == tv)
            {
                // With no selection there is no parent for a sub item, so the entry is disabled.
                if (tv.SelectedNode != null)
                {
                    this.tsmiAddNewSubItem.Enabled = true;
                }
                else
                {
                    this.tsmiAddNewSubItem.Enabled = false;
                }
            }
        }

        private void OnFileViewBeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
        }

        private void OnFileViewBeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {

        }

        private void OnNodeMouseClicked(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A right-click selects the clicked node, so the context menu acts on that node.
            if (e.Button == MouseButtons.Right)
            {
                this.tvFileView.SelectedNode = e.Node;
            }
        }

        private void OnNodeDoubleClicked(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Acts on SelectedNode, not e.Node; nodes whose Tag is not a script item are ignored.
            TreeView tv = sender as TreeView;
            // The handler is wired only to tvFileView, so sender is that tree.
            if (tv != null)
            {
                if (tv.SelectedNode != null)
                {
                    StoryEditorScriptItem scriptItem = tv.SelectedNode.Tag as StoryEditorScriptItem;
                    if (scriptItem != null)
                    {
                        // The backend's text editor either opens a tab for the item or brings its
                        // existing tab forward.
                        StoryEditorBackend.Instance.TextEditor.CreateOrFocusTabFromScriptItem(scriptItem);
                    }
                }
                
            }
        }

        private void OnAddNewItemClicked(object sender, EventArgs e)
        {
            // Creation is left entirely to the backend; nothing in the tree changes here.
            StoryEditorBackend.Instance.OnNewScriptItem();
        }

        private void OnAddNewSubItemClicked(object sender, EventArgs e)
        {

        }

        private void OnFileViewItemDrag(object sender, ItemDragEventArgs e)
        {
            // The drag data is the TreeNode itself, which OnFileViewDragDrop reads back by
            // typeof(TreeNode).
            this.DoDragDrop(e.Item, DragDropEffects.Move);
        }

        private void OnFileViewDragDrop(object sender, DragEventArgs e)
        {
            // The exact-type test means a control deriving from TreeView would not handle the drop
            // here.
            if (sender.GetType() == typeof(TreeView))
            {
                TreeView tv = sender as TreeView;
                if (tv != null)
                {
                    // Drop coordinates arrive in screen space and must be converted before
                    // GetNodeAt.
                    Point targetPoint = tv.PointToClient(new Point(e.X, e.Y));
                    TreeNode targetNode = tv.GetNodeAt(targetPoint);

                    // Null when the drag carried something other than a TreeNode, such as files
                    // from outside, which then does nothing.
                    TreeNode draggedNode = e.Data.GetData(typeof(TreeNode)) as TreeNode;
                    // Drops on empty space, onto the dragged node itself or onto one of its
                    // descendants are ignored.
                    if (targetNode != null && draggedNode != null && targetNode != draggedNode && !IsAncestorNode(draggedNode, targetNode))
                    {
                        StoryEditorScriptItem droppedScriptItem = draggedNode.Tag as StoryEditorScriptItem; ;
                        StoryEditorScriptItem targetScriptItem = targetNode.Tag as StoryEditorScriptItem;

                        // Both nodes must carry script items; a node with any other Tag ends the
                        // drop silently.
                        if (droppedScriptItem != null && targetScriptItem != null)
                        {
                            // Writeability is refreshed right before the check so it reflects the
                            // file's current state.
                            droppedScriptItem.UpdateWriteable();

                            if (droppedScriptItem.IsWriteable())
                            {
                                // The item model is regrouped first; the node is removed and the
                                // whole tree is then rebuilt from the items, so the node shows up
                                // under its new parent.
                                droppedScriptItem.Parent = targetScriptItem;
                                draggedNode.Remove();

                                // Marks the moved item as modified, since its parent has changed.
                                droppedScriptItem.Changed = true;

                                // The tree is rebuilt with an empty filter, whatever the filter
                                // box holds.
                                StoryEditorBackend.Instance.FillFileExplorer("");
                            }
                            else
                            {
                                // The item is left under its old parent and the tree is not
                                // rebuilt.
                                MessageBox.Show("Grouping node under '" + targetScriptItem.Name + "' failed!");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The effect is always Move, whatever the data is; DragOver sets it again, because each
        /// drag-over event supplies its own effect value.
        /// </summary>
        private void OnFileViewDragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        private void OnFileViewDragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        private void OnDeleteItemClicked(object sender, EventArgs e)
        {
            if (this.tvFileView.SelectedNode != null)
            {
                StoryEditorScriptItem node = this.tvFileView.SelectedNode.Tag as StoryEditorScriptItem;
                // Only the direct parent's writeability is checked; deeper ancestors are not
                // consulted.
                StoryEditorScriptItem parent = node.Parent;

                // special case: someone wants to delete the child of a read-only parent
                if (parent != null && !parent.IsWriteable())
                {
                    // The error goes to the tool framework's message service rather than a modal
                    // box, and nothing is deleted.
                    AlnoTix.MessageService msgSvc = (AlnoTix.MessageService)AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(AlnoTix.MessageService));
                    msgSvc.PostErrorMessage(String.Format("You are trying to remove script {0}, but for that, you need to have the parent: {1} checked out as well!", node.Name, parent.Name));
                }
                else
                {
                    // The backend receives the node's display text, not the script item.
                    StoryEditorBackend.Instance.NodeDeleted(this.tvFileView.SelectedNode.Text);
                }
            }
        }

        private void OnRevertItemClicked(object sender, EventArgs e)
        {

        }

        private void OnReloadItemClicked(object sender, EventArgs e)
        {

        }

        private void OnCopyToModClicked(object sender, EventArgs e)
        {
            StoryEditorScriptItem item;

            // Stays null unless the item lies outside the current mod.
            String oldFilePath = null;
            if (this.tvFileView.SelectedNode != null)
            {
                item = this.tvFileView.SelectedNode.Tag as StoryEditorScriptItem;

                // only copy goal if it is outside the current mod
                if (!item.GetFile().Contains(StoryEditorBackend.Instance.GetCurrentPath()))
                {
                    // Reset to empty before being passed by ref, so the backend starts from a
                    // defined value.
                    oldFilePath = String.Empty;

                    // Ownership, path and colour change only when the backend reports the move
                    // succeeded; on failure the item is untouched.
                    if (!StoryEditorBackend.Instance.MoveGoalToCurrentMod(item.GetFile(), ref oldFilePath))
                    {
                        MessageBox.Show("Failed to move item '" + item.Name + "' to your mod.");
                        return;
                    }

                    // Owner is set before UpdateWriteable so the writeability check sees the item
                    // as belonging to the mod, at its new folder.
                    item.Owner = true;
                    // The new folder is the directory of the path MoveGoalToCurrentMod returns
                    // through oldFilePath.
                    String newFolderPath = System.IO.Path.GetDirectoryName(oldFilePath);
                    item.SetPath(newFolderPath);
                    item.UpdateWriteable();
                    Color c = Color.White;
                    // Only the selected node turns white; descendants keep their own colour until
                    // the tree is rebuilt.
                    this.tvFileView.SelectedNode.BackColor = c;
                }
                else
                {
                    MessageBox.Show("Item '" + item.Name + "' is already in your mod.");
                }
            }
        }
        #endregion

        #region utility functions

        /// <summary>
        /// Walks upward from node's parent, so node itself is never reported as its own ancestor;
        /// the drop handler checks equality separately. Example: for A over B over C,
        /// IsAncestorNode(A, C) visits B, then A, and returns true.
        /// </summary>
        private bool IsAncestorNode(TreeNode ancestor, TreeNode node)
        {
            for (TreeNode current = node.Parent; current != null; current = current.Parent)
            {
                if (current == ancestor)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Filter and script nodes are built the same way; the Tag set afterwards tells them apart.
        /// </summary>
        private TreeNode CreateFilterNode(String nodeName)
        {
            TreeNode node = new TreeNode(nodeName);
            return node;
        }

        private TreeNode CreateScriptNode(String nodeName)
        {
            TreeNode node = new TreeNode(nodeName);
            return node;
        }

        /// <summary>
        /// Depth-first search over the whole tree by reference equality on Tag; returns the first
        /// match or null. AddScriptItem calls it once per ancestor.
        /// </summary>
        private TreeNode FindNode(StoryEditorScriptItem scriptItem)
        {
            foreach (TreeNode node in this.tvFileView.Nodes)
            {
                if (node.Tag == scriptItem)
                {
                    return node;
                }

                TreeNode foundNode = FindNodeRecursive(scriptItem, node);
                if (foundNode != null)
                {
                    return foundNode;
                }
            }
            return null;
        }

        /// <summary>
        /// Each child is tested before its subtree is searched, so the first match in pre-order
        /// wins.
        /// </summary>
        private TreeNode FindNodeRecursive(StoryEditorScriptItem scriptItem, TreeNode node)
        {
            foreach (TreeNode child in node.Nodes)
            {
                if (child.Tag == scriptItem)
                {
                    return child;
                }

                TreeNode foundNode = FindNodeRecursive(scriptItem, child);
                if (foundNode != null)
                {
                    return foundNode;
                }
            }
            return null;
        }
        #endregion
    }
}
