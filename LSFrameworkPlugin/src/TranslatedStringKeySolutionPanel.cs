/*
 * Tree of the localization roots reported by the core. On load, each root path is walked on disk
 * into folder nodes, with files whose names contain ".lsb" added as leaf nodes that carry their
 * full path. Double-clicking a leaf asks the main form to open that file in an editing panel, and
 * disposal calls RemoveSolutionView on the main form.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using AlnoTix;

namespace DortaLor
{
	/// <summary>
	/// Solution panel that shows the translated string key files in a tree.
	/// </summary>
	public class TranslatedStringKeySolutionPanel : DockContent
	{
		private TranslatedStringKeyEditorForm m_Main;
        private System.Windows.Forms.TreeView tree;
        private System.Windows.Forms.ImageList treeIcons;
        private System.ComponentModel.IContainer components;


        public TranslatedStringKeySolutionPanel(TranslatedStringKeyEditorForm mainForm)
		{
			InitializeComponent();
			m_Main = mainForm;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The main form is notified before the components are released.
				m_Main.RemoveSolutionView();

                if (components != null)
                {
                    components.Dispose();
                }

			}
			base.Dispose( disposing );
		}


        /// <summary>
        /// Reads the root count from the core's root collection, clears the tree, and adds one
        /// top-level branch per root path before expanding every node. pK never moves: each pass
        /// adds a growing offset, stepped by 56, to the int read at pK to reach the next root's
        /// path. With a count of 0 the loop is skipped and the tree is left empty.
        /// </summary>
        public unsafe void RefreshTree()
        {
            var pCore = Module1.GetCore();
            ls.kr* map = Module1.Core_GetLocalizationRoots(pCore);
            UInt32 count = (uint)*(int*)((IntPtr)map + 12);
            tree.Nodes.Clear();
            if (0u < count)
            {
                ls.kr* pK = (ls.kr*)((IntPtr)map + 4);
                int offset = 0;
                uint remaining = count;
                do
                {
                    String pszPath = new String(Module1.LocalizationRoot_Path(offset + *(int*)pK));
                    AddToTreeView(tree.Nodes, pszPath);
                    offset += 56;
                    remaining--;
                }
                while (remaining > 0u);
            }
            tree.ExpandAll();
        }






		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TranslatedStringKeySolutionPanel));
            this.tree = new System.Windows.Forms.TreeView();
            this.treeIcons = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // tree
            // 
            this.tree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tree.ImageIndex = 0;
            this.tree.ImageList = this.treeIcons;
            this.tree.Location = new System.Drawing.Point(0, 0);
            this.tree.Name = "tree";
            this.tree.SelectedImageIndex = 0;
            this.tree.Size = new System.Drawing.Size(270, 553);
            this.tree.TabIndex = 0;
            this.tree.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tree_NodeMouseDoubleClick);
            // 
            // treeIcons
            // 
            this.treeIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeIcons.ImageStream")));
            this.treeIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.treeIcons.Images.SetKeyName(0, "Folder.png");
            this.treeIcons.Images.SetKeyName(1, "TranslatedStringKey.png");
            // 
            // TranslatedStringKeySolutionPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(270, 553);
            this.ControlBox = false;
            this.Controls.Add(this.tree);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "TranslatedStringKeySolutionPanel";
            this.Text = "Solution";
            this.Load += new System.EventHandler(this.TranslatedStringKeySolutionPanel_Load);
            this.ResumeLayout(false);
        }
        #endregion

        private void TranslatedStringKeySolutionPanel_Load(object sender, EventArgs e)
        {
            RefreshTree();
        }

        /// <summary>
        /// A path that is not an existing directory adds nothing. Subfolders are added before
        /// files, and each subpath gets a trailing backslash. The name test is Contains, so a name
        /// such as "a.lsb.bak" also matches. Only file nodes get a Tag, which is what the
        /// double-click handler checks.
        /// </summary>
        private void AddToTreeView(TreeNodeCollection currentNode, string currentPath)
        {
            DirectoryInfo info = new DirectoryInfo(currentPath);
            
            if (Directory.Exists(currentPath))
            {
                TreeNode node = new TreeNode(info.Name);
                node.ImageIndex = 0;
                node.SelectedImageIndex = node.ImageIndex;
                currentNode.Add(node);

                string[] directories = Directory.GetDirectories(currentPath);
                for (int i = 0; i < directories.Length; i++)
                {
                    string path = directories[i];
                    AddToTreeView(node.Nodes, path + @"\");
                }

                string[] files = Directory.GetFiles(currentPath);
                for (int j = 0; j < files.Length; j++)
                {
                    string fullpath = files[j];
                    string fileName = System.IO.Path.GetFileName(fullpath);

                    if (fileName.Contains(".lsb"))
                    {
                        TreeNode node2 = new TreeNode(fileName);
                        node2.ImageIndex = 1;
                        node2.SelectedImageIndex = node2.ImageIndex;
                        node2.Tag = fullpath;
                        node.Nodes.Add(node2);
                    }
                }
            }
        }

        private void tree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {

            //Open the file
            if (e.Node.Tag != null)
            {
                m_Main.CreateTranslatedStringKeyPanel(e.Node.Tag as string);
            }

        }
	}
}
