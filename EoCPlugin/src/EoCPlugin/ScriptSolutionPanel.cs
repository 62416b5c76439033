/*
 * Shows a dockable tree of the active mod's scripts folder, with a node for each folder and for
 * each .charScript or .itemScript file in it. Load calls RefreshTree, which clears the tree and
 * rebuilds it recursively through AddToTreeView; each file node keeps its slash-normalized path in
 * Tag. Double-clicking a file node asks the main panel to open that path. The right-click menu
 * acts on the node that treeMouseDown selects: Find References posts what the script manager
 * finds, and Remove deletes the file only after the reference lookups succeed, find nothing, and
 * the user confirms.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AlnoTix;

namespace EoCPlugin
{
	public partial class ScriptSolutionPanel : DockContent
	{
		/// <summary>
		/// The constructor must get a non-null main panel, because DisposeCore and the tree
		/// handlers call it without checking.
		/// </summary>
		private ScriptEditorPanel m_Main;
		private System.Windows.Forms.TreeView tree;
		private System.Windows.Forms.ImageList treeIcons;
		private ContextMenuStrip RightClickMenu;
		private ToolStripMenuItem removeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem findReferencesToolStripMenuItem;
		/// <summary>
		/// Owns the image list and the right-click menu, so disposing it in DisposeCore releases
		/// both.
		/// </summary>
		private IContainer components;

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public ScriptSolutionPanel(ScriptEditorPanel mainForm)
		{
			// Stays false if InitializeComponent throws, so the finally block disposes the
			// half-built form. Calling base.Dispose directly skips DisposeCore, which would call
			// RemoveSolutionView on an unassigned m_Main.
			bool success = false;
			try
			{
				InitializeComponent();

				m_Main = mainForm;

				success = true;
			}
			finally
			{
				if (!success)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Tells the main panel the solution view is gone before the designer components are
		/// released.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		private void DisposeCore()
		{
			m_Main.RemoveSolutionView();

			if (null != components)
			{
				components.Dispose();
			}
		}

		#region Windows Form Designer generated code
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptSolutionPanel));
			this.tree = new System.Windows.Forms.TreeView();
			this.treeIcons = new System.Windows.Forms.ImageList(this.components);
			this.RightClickMenu = new ContextMenuStrip(this.components);
			this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.findReferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.RightClickMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// tree
			// 
			this.tree.Dock = DockStyle.Fill;
			this.tree.ImageIndex = 0;
			this.tree.ImageList = this.treeIcons;
			this.tree.Location = new System.Drawing.Point(0, 0);
			this.tree.Name = "tree";
			this.tree.SelectedImageIndex = 0;
			this.tree.Size = new System.Drawing.Size(270, 553);
			this.tree.TabIndex = 0;
			this.tree.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.tree_NodeMouseDoubleClick);
			this.tree.MouseDown += new MouseEventHandler(this.treeMouseDown);
			// 
			// treeIcons
			// 
			this.treeIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeIcons.ImageStream")));
			this.treeIcons.TransparentColor = System.Drawing.Color.Transparent;
			this.treeIcons.Images.SetKeyName(0, "Folder.png");
			this.treeIcons.Images.SetKeyName(1, "Scripts_Characters.png");
			this.treeIcons.Images.SetKeyName(2, "Scripts_Items.png");
			// 
			// RightClickMenu
			// 
			this.RightClickMenu.Items.AddRange(new ToolStripItem[] {
            this.removeToolStripMenuItem,
			this.findReferencesToolStripMenuItem});
			this.RightClickMenu.Name = "RightClickMenu";
			this.RightClickMenu.Size = new System.Drawing.Size(158, 48);
			// 
			// removeToolStripMenuItem
			// 
			this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
			this.removeToolStripMenuItem.Size = new System.Drawing.Size(157, 22);
			this.removeToolStripMenuItem.Text = "&Remove";
			this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
			// 
			// findReferencesToolStripMenuItem
			// 
			this.findReferencesToolStripMenuItem.Name = "findReferencesToolStripMenuItem";
			this.findReferencesToolStripMenuItem.Size = new System.Drawing.Size(157, 22);
			this.findReferencesToolStripMenuItem.Text = "Find References";
			this.findReferencesToolStripMenuItem.Click += new System.EventHandler(this.findReferencesToolStripMenuItem_Click);
			// 
			// ScriptSolutionPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(270, 553);
			this.ControlBox = false;
			this.Controls.Add(this.tree);
			this.Font = new System.Drawing.Font(
			    "Microsoft Sans Serif", 
			    8.25F, 
			    FontStyle.Regular, 
			    GraphicsUnit.Point, 
			    ((System.Byte)(0))
			); 
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "ScriptSolutionPanel";
			this.Text = "Solution";
			this.Load += new System.EventHandler(this.ScriptSolutionPanel_Load);
			this.RightClickMenu.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void ScriptSolutionPanel_Load(object sender, EventArgs e)
		{
			RefreshTree();
		}

		/// <summary>
		/// Rebuilds the tree from the scripts folder of the active mod.
		/// </summary>
		public void RefreshTree()
		{
			// Clearing first keeps a repeated refresh from adding a second root; if the folder is
			// missing, the tree stays empty.
			tree.Nodes.Clear();
			string folder = ScriptFileHelper.ScriptsFolderPath;
			if (Directory.Exists(folder))
			{
				// Gives the recursion a path with forward slashes and exactly one trailing slash.
				// For example, "C:\Mod\Scripts\" becomes "C:/Mod/Scripts/".
				AddToTreeView(tree.Nodes, folder.Replace("\\", "/").TrimEnd('/') + "/");
				// The root folder node is the only top-level node, and only it starts expanded.
				tree.Nodes[0].Expand();
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		private void AddToTreeView(TreeNodeCollection currentNode, string currentPath)
		{
			DirectoryInfo dirInfo = new DirectoryInfo(currentPath);
			// The node is named after the parent, because each currentPath passed in ends with "/"
			// and DirectoryInfo then treats the folder itself as the last segment.
			TreeNode newNode = new TreeNode(dirInfo.Parent.Name);
			newNode.ImageIndex = 0;
			newNode.SelectedImageIndex = newNode.ImageIndex;
			// The folder node is added before its contents are scanned, so an empty folder still
			// shows up.
			currentNode.Add(newNode);

			// Subfolders are added before files, so folders are listed first under each node.
			string[] dirs = Directory.GetDirectories(currentPath);
			foreach (string dir in dirs)
			{
				AddToTreeView(newNode.Nodes, dir + "/");
			}

			string[] files = Directory.GetFiles(currentPath);
			foreach (string file in files)
			{
				string filename = Path.GetFileName(file);
				string extension = Path.GetExtension(file);

				TreeNode node = new TreeNode(filename);
				// The extension match is case-sensitive, so a file ending in ".CharScript" is
				// skipped.
				if (extension.Equals(".charScript"))
				{
					node.ImageIndex = 1;
				}
				else if (extension.Equals(".itemScript"))
				{
					node.ImageIndex = 2;
				}
				else
				{
					// Files that are neither character nor item scripts are skipped and get no
					// node.
					continue;
				}
				node.SelectedImageIndex = node.ImageIndex;
				// The tag holds the slash-normalized path, matching the key the main panel uses
				// for open script panels.
				node.Tag = file.Replace("\\", "/");
				node.ContextMenuStrip = RightClickMenu;
				newNode.Nodes.Add(node);
			}
		}

		private void tree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			// Folder nodes have no tag, so only script file nodes open an editor.
			if (e.Node.Tag != null)
			{
				// The main panel gets the same normalized path that ScriptPanel uses as its
				// registry key.
				m_Main.CreateScriptPanel(e.Node.Tag as string);
			}
		}

		private void removeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			TreeNode node = tree.SelectedNode;
			if (node != null)
			{
				string resource = node.Tag as string;
				if (!String.IsNullOrEmpty(resource))
				{
					// A folder node has no tag, so these reference checks run only for file nodes.
					ErrorService errorService = (ErrorService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService));
					List<string> result = new List<string>();
					// Both lookups append to one shared list; deletion is refused if either lookup
					// fails or finds any reference.
					if (!MScriptManager.Instance.FindResourceReferences(resource, result))
					{
						errorService.Msg("Cannot remove the scriptfile, since we can't look for its dependencies. Please check the message window for details...");
						return;
					}
					if (!MScriptManager.Instance.FindIncludeReferences(resource, result))
					{
						errorService.Msg("Cannot remove the scriptfile, since we can't look for its dependencies. Please check the message window for details...");
						return;
					}				

					if (result.Count > 0)
					{
						errorService.Msg("Cannot remove the scriptfile, since it has dependencies. Please check the message window for details...");

						MessageService messageService = (MessageService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService));
						foreach (string msg in result)
						{
							messageService.PostWarningMessage(msg);
						}
						return;
					}
				}

				// DeleteFile runs only after the user picks Yes. If it fails, both the node and
				// any open panel stay.
				if (MessageBox.Show(
                    this,
                    "Are you sure you wish to delete the following script?\n\n" + node.Text,
                    "Removing scripts",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.Yes &&
                        AlnoTix.FileAccess.Instance.DeleteFile(resource))
				{
					// The lookup uses the tag path, so it finds the panel that was opened from
					// this node.
					ScriptPanel panel = m_Main.GetScriptPanel(resource);
					if (panel != null)
					{
						// Clearing Dirty first stops the close handler from offering to save a
						// file that no longer exists.
						panel.Dirty = false;
						panel.Close();
					}

					// Clears the selection before removing the node so the tree does not keep
					// pointing at a removed node.
					tree.SelectedNode = null;
					tree.Nodes.Remove(node);
				}
			}
		}
		private void findReferencesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			TreeNode node = tree.SelectedNode;
			if (node != null)
			{
				string resource = node.Tag as string;

				MessageService messageService = (MessageService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService));

				List<string> result = new List<string>();
				// If a lookup fails, the handler returns without posting anything, unlike Remove,
				// which shows an error.
				if (!MScriptManager.Instance.FindResourceReferences(resource, result))
				{
					return;
				}
				if (!MScriptManager.Instance.FindIncludeReferences(resource, result))
				{
					return;
				}

				// Each reference is posted as an info message, whereas Remove posts the same list
				// as warnings.
				if (result.Count > 0)
				{
					foreach (string msg in result)
					{
						messageService.PostInfoMessage(msg);
					}
				}
				else
				{
					messageService.PostInfoMessage("The scriptfile " + resource + " has no dependencies!");
				}
			}
		}

		private void treeMouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				// Right-click selects the node under the cursor so the context menu acts on that
				// node rather than the earlier selection.
				TreeNode newNode = tree.GetNodeAt(e.X, e.Y);
				// Right-clicking empty space keeps the earlier selection, so the menu still acts
				// on that node.
				if(newNode != null)
					tree.SelectedNode=newNode;
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// The finally block runs base disposal even if RemoveSolutionView throws. The
				// non-disposing path skips DisposeCore, because the main panel and components must
				// not be touched during finalization.
				try
				{
					DisposeCore();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
