/*
 * Shows a dockable panel listing material node types in a tree grouped under bold category
 * headers, with a search box above it. Dragging an entry starts a copy drag whose data is a fresh
 * MaterialGenerator node chosen by the entry's exact label text. Typing in the search box rebuilds
 * the full tree, then swaps it for a flat list of matching entries found through m_TreeNodes. The
 * labels written in InitializeTreeView and the strings compared in OnItemDrag must stay identical,
 * because the text is the only link between an entry and the node class it creates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using AlnoTix;

namespace LSMaterialPlugin
{
	/// <summary>
	/// Panel whose tree lists every node type the user can drag into a material.
	/// </summary>
	public class NodesPanel : DockContent
	{
		// Members
		private System.Collections.Generic.List<TreeNode> m_TreeNodes;

		/// <summary>
		/// InitializeComponent must run first, because InitializeTreeView fills treeViewNodes,
		/// which is created there.
		/// </summary>
		public NodesPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Set dockpane settings
			this.HideOnClose = true;

			// Initialize the treeview
			this.InitializeTreeView();
		}

		#region Properties

		/// <summary>
		/// Exposes the inner tree so other code can reach the panel's control directly.
		/// </summary>
		public TreeView TreeViewNodes
		{
			get { return treeViewNodes; }
		}

		/// <summary>
		/// Exposes the search box so other code can reach it directly.
		/// </summary>
		public TextBox TextBoxSearch
		{
			get { return textBoxSearch; }
		}

		#endregion

		/// <summary>
		/// Adds the six categories and their entries, hooks the drag handler and refills
		/// m_TreeNodes. It does not clear the tree first, so a caller on a non-empty tree must
		/// clear it or every category appears twice; textBoxSearch_TextChanged does this before
		/// each call.
		/// </summary>
		public void InitializeTreeView()
		{
			// One bold font shared by all category headers, built from the system default font.
			Font font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont, System.Drawing.FontStyle.Bold);

			// - Math ----------------------------
			TreeNode mathNode = this.treeViewNodes.Nodes.Add("Math");
			mathNode.NodeFont = font;
			// A label ending in two spaces and a letter in parentheses, such as "Add  (A)", must
			// be matched character for character in OnItemDrag, or dragging that entry creates
			// nothing.
			mathNode.Nodes.Add("Abs");
			mathNode.Nodes.Add("Add  (A)");
			mathNode.Nodes.Add("Ceil");
			mathNode.Nodes.Add("Cosine");
			mathNode.Nodes.Add("Cross");
			mathNode.Nodes.Add("Divide  (D)");
			mathNode.Nodes.Add("Floor");
			mathNode.Nodes.Add("FMod");
			mathNode.Nodes.Add("Frac");
			mathNode.Nodes.Add("Length");
			mathNode.Nodes.Add("Max");
			mathNode.Nodes.Add("Min");
			mathNode.Nodes.Add("Multiply  (M)");
			mathNode.Nodes.Add("Negate");
			mathNode.Nodes.Add("One Minus  (O)");
			mathNode.Nodes.Add("Power  (E)");
			mathNode.Nodes.Add("Rectangle");
			mathNode.Nodes.Add("Sine");
			mathNode.Nodes.Add("SmoothStep");
			mathNode.Nodes.Add("Step");
			mathNode.Nodes.Add("Subtract  (S)");
			mathNode.Nodes.Add("TriangleWave");

			// Constants...
			mathNode.Nodes.Add("Float  (1)");
			mathNode.Nodes.Add("Vector 2  (2)");
			mathNode.Nodes.Add("Vector 3  (3)");
			mathNode.Nodes.Add("Vector 4  (4)");

			// - Vectors ------------------------
			TreeNode vectorsNode = this.treeViewNodes.Nodes.Add("Vectors");
			vectorsNode.NodeFont = font;

			vectorsNode.Nodes.Add("AmbientColor");
			vectorsNode.Nodes.Add("CameraVector");
			vectorsNode.Nodes.Add("CameraWorldPosition");
			vectorsNode.Nodes.Add("FogColor");
			vectorsNode.Nodes.Add("HeightFogColor");
			vectorsNode.Nodes.Add("LightVector");
			vectorsNode.Nodes.Add("LocalNormal");
			vectorsNode.Nodes.Add("LocalBinormal");
			vectorsNode.Nodes.Add("LocalTangent");
			vectorsNode.Nodes.Add("LocalPosition");
			vectorsNode.Nodes.Add("ObjectWorldPosition");
			vectorsNode.Nodes.Add("ReflectionVector");
			vectorsNode.Nodes.Add("SunColor");
			vectorsNode.Nodes.Add("WorldNormal");
			vectorsNode.Nodes.Add("WorldPosition");
			vectorsNode.Nodes.Add("ScreenPosition");

			// - Vector Operations --------------
			TreeNode vectorOperationsNode = this.treeViewNodes.Nodes.Add("Vector Operations");
			vectorOperationsNode.NodeFont = font;

			vectorOperationsNode.Nodes.Add("Dot");
			vectorOperationsNode.Nodes.Add("Fresnel  (F)");
			vectorOperationsNode.Nodes.Add("Normalize  (N)");
			vectorOperationsNode.Nodes.Add("TangentToWorld");
			vectorOperationsNode.Nodes.Add("TransformDirection");
			vectorOperationsNode.Nodes.Add("WorldToTangent");

			// - Terrain ------------------------
			TreeNode terrainNode = this.treeViewNodes.Nodes.Add("Terrain");
			terrainNode.NodeFont = font;

			terrainNode.Nodes.Add("TerrainBaseTexture2D");
			terrainNode.Nodes.Add("TerrainSlopeTexture2D");
			terrainNode.Nodes.Add("TerrainLayerAlpha");

			// - Textures -----------------------
			TreeNode texturesNode = this.treeViewNodes.Nodes.Add("Textures");
			texturesNode.NodeFont = font;

			texturesNode.Nodes.Add("Rotator  (R)");
			texturesNode.Nodes.Add("Panner  (P)");
			texturesNode.Nodes.Add("Texture2D  (T)");
			texturesNode.Nodes.Add("TextureCube");
			texturesNode.Nodes.Add("UV  (U)");
			texturesNode.Nodes.Add("VirtualTexture");

			// - Other --------------------------
			TreeNode otherNode = this.treeViewNodes.Nodes.Add("Other");
			otherNode.NodeFont = font;

			otherNode.Nodes.Add("Clamp  (C)");
			otherNode.Nodes.Add("Clip");
			otherNode.Nodes.Add("Combine");
			otherNode.Nodes.Add("Component Mask");
			otherNode.Nodes.Add("Constant Clamp");
			otherNode.Nodes.Add("DDX");
			otherNode.Nodes.Add("DDY");
			otherNode.Nodes.Add("Depth Difference Blend");
			otherNode.Nodes.Add("Directional Blend");
			otherNode.Nodes.Add("DistanceToLineSegment");
			otherNode.Nodes.Add("If");
			otherNode.Nodes.Add("Linear Interpolate  (L)");
			otherNode.Nodes.Add("Parallax");
			otherNode.Nodes.Add("Time");
			otherNode.Nodes.Add("VertexColor  (V)");
			otherNode.Nodes.Add("WindProperties  (W)");
			otherNode.Nodes.Add("MeshVertexColor");


			// Expand all the tree nodes
			foreach (TreeNode node in this.treeViewNodes.Nodes)
			{
				node.ExpandAll();
			}

			// Add event handler
			this.treeViewNodes.ItemDrag -= OnItemDrag;
			this.treeViewNodes.ItemDrag += OnItemDrag;

			// Fill list with the tree nodes
			this.m_TreeNodes = new List<TreeNode>();
			foreach (TreeNode node in this.treeViewNodes.Nodes)
			{
				this.m_TreeNodes.Add(node);
			}
		}

		/// <summary>
		/// Depth-first and in tree order, it appends to foundNodes every descendant of rootNode
		/// whose text contains text, ignoring case; rootNode itself is not tested. Called with a
		/// category node, "math" therefore finds nothing, because no entry label contains it. An
		/// empty text matches every descendant.
		/// </summary>
		public void FindMatchingTreeNodes(TreeNode rootNode, List<TreeNode> foundNodes, string text)
		{
			foreach (TreeNode node in rootNode.Nodes)
			{
				// Both sides are lowered, so "fresnel" and "FRESNEL" both match "Fresnel  (F)".
				if (node.Text.ToLower().Contains(text.ToLower()))
				{
					foundNodes.Add(node);
				}

				// Check nodes recursively
				this.FindMatchingTreeNodes(node, foundNodes, text);
			}
		}

		/// <summary>
		/// Turns a dragged tree entry into a new node object and hands it to a copy drag-and-drop.
		/// A new instance is created on every drag.
		/// </summary>
		public void OnItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			// Get treeview
			string itemString = null;
			TreeView tv = null;
			// The comparison is for the exact type, so a sender derived from TreeView is not
			// handled and no drag starts.
			if (sender.GetType() == typeof(System.Windows.Forms.TreeView))
			{
				tv = sender as System.Windows.Forms.TreeView;
			}

			// Get selected node
			if (tv != null)
			{
				TreeNode node = e.Item as TreeNode;
				if (node != null)
				{
					itemString = node.Text;
				}
			}

			if (itemString != null)
			{
				// Stays null for a category header, because no header text equals any label below,
				// so dragging a header does nothing.
				MaterialGenerator.MaterialFragmentNode node = null;

				// Math
				if (itemString == "Abs")						node = new MaterialGenerator.AbsNode();
				if (itemString == "Add  (A)")					node = new MaterialGenerator.AddNode();
				if (itemString == "Ceil")						node = new MaterialGenerator.CeilNode();
				if (itemString == "Cosine")						node = new MaterialGenerator.CosineNode();
				if (itemString == "Cross")						node = new MaterialGenerator.CrossNode();
				if (itemString == "Divide  (D)")				node = new MaterialGenerator.DivideNode();
				if (itemString == "Floor")						node = new MaterialGenerator.FloorNode();
				if (itemString == "FMod")						node = new MaterialGenerator.FModNode();
				if (itemString == "Frac")						node = new MaterialGenerator.FracNode();
				if (itemString == "Length")						node = new MaterialGenerator.LengthNode();
				if (itemString == "Max")						node = new MaterialGenerator.MaxNode();
				if (itemString == "Min")						node = new MaterialGenerator.MinNode();
				if (itemString == "Multiply  (M)")				node = new MaterialGenerator.MultiplyNode();
				if (itemString == "Negate")						node = new MaterialGenerator.NegateNode();
				if (itemString == "One Minus  (O)")				node = new MaterialGenerator.OneMinusNode();
				if (itemString == "Power  (E)")					node = new MaterialGenerator.PowerNode();
				if (itemString == "Rectangle")					node = new MaterialGenerator.RectangleNode();
				if (itemString == "Sine")						node = new MaterialGenerator.SineNode();
				if (itemString == "SmoothStep")					node = new MaterialGenerator.SmoothStepNode();
				if (itemString == "Step")						node = new MaterialGenerator.StepNode();
				if (itemString == "Subtract  (S)")				node = new MaterialGenerator.SubtractNode();
				if (itemString == "TriangleWave")				node = new MaterialGenerator.TriangleWaveNode();

				// Constants...
				if (itemString == "Float  (1)")					node = new MaterialGenerator.ConstantFloatNode();
				if (itemString == "Vector 2  (2)")				node = new MaterialGenerator.ConstantVector2Node();
				if (itemString == "Vector 3  (3)")				node = new MaterialGenerator.ConstantVector3Node();
				if (itemString == "Vector 4  (4)")				node = new MaterialGenerator.ConstantVector4Node();


				// Other
				if (itemString == "Clamp  (C)")					node = new MaterialGenerator.ClampNode();
				if (itemString == "Clip")						node = new MaterialGenerator.ClipNode();
				if (itemString == "Combine")					node = new MaterialGenerator.CombineNode();
				if (itemString == "Component Mask")				node = new MaterialGenerator.ComponentMaskNode();
				if (itemString == "Constant Clamp")				node = new MaterialGenerator.ConstantClampNode();
				if (itemString == "DDX")						node = new MaterialGenerator.DDXNode();
				if (itemString == "DDY")						node = new MaterialGenerator.DDYNode();
				if (itemString == "Depth Difference Blend")		node = new MaterialGenerator.DepthDifferenceBlendNode();
				if (itemString == "Directional Blend")			node = new MaterialGenerator.DirectionalBlendNode();
				if (itemString == "DistanceToLineSegment")		node = new MaterialGenerator.DistanceToLineSegmentNode();
				if (itemString == "If")							node = new MaterialGenerator.IfNode();
				if (itemString == "Linear Interpolate  (L)")	node = new MaterialGenerator.LinearInterpolateNode();
				if (itemString == "Parallax")					node = new MaterialGenerator.ParallaxNode();
				if (itemString == "Time")						node = new MaterialGenerator.TimeNode();
				if (itemString == "VertexColor  (V)")			node = new MaterialGenerator.VertexColorNode();
				if (itemString == "WindProperties  (W)")		node = new MaterialGenerator.WindPropertiesNode();
				if (itemString == "MeshVertexColor")			node = new MaterialGenerator.MeshVertexColorNode();

				// Terrain
				if (itemString == "TerrainBaseTexture2D")		node = new MaterialGenerator.TerrainBaseTexture2DNode();
				if (itemString == "TerrainSlopeTexture2D")		node = new MaterialGenerator.TerrainSlopeTexture2DNode();
				if (itemString == "TerrainLayerAlpha")			node = new MaterialGenerator.TerrainLayerAlphaNode();

				// Textures
				if (itemString == "Panner  (P)")				node = new MaterialGenerator.PannerNode();
				if (itemString == "Rotator  (R)")				node = new MaterialGenerator.RotatorNode();
				if (itemString == "Texture2D  (T)")				node = new MaterialGenerator.Texture2DNode();
				if (itemString == "TextureCube")				node = new MaterialGenerator.TextureCubeNode();
				if (itemString == "UV  (U)")					node = new MaterialGenerator.UVNode();
				if (itemString == "VirtualTexture")				node = new MaterialGenerator.VirtualTextureNode();

				// Vector Operations
				if (itemString == "Dot")						node = new MaterialGenerator.DotNode();
				if (itemString == "Fresnel  (F)")				node = new MaterialGenerator.FresnelNode();
				if (itemString == "Normalize  (N)")				node = new MaterialGenerator.NormalizeNode();
				if (itemString == "TangentToWorld")				node = new MaterialGenerator.TangentToWorldNode();
				if (itemString == "TransformDirection")			node = new MaterialGenerator.TransformDirectionNode();
				if (itemString == "WorldToTangent")				node = new MaterialGenerator.WorldToTangentNode();

				// Vectors
				if (itemString == "AmbientColor")				node = new MaterialGenerator.AmbientColorNode();
				if (itemString == "CameraVector")				node = new MaterialGenerator.CameraVectorNode();
				if (itemString == "CameraWorldPosition")		node = new MaterialGenerator.CameraWorldPositionNode();
				if (itemString == "FogColor")					node = new MaterialGenerator.FogColorNode();
				if (itemString == "HeightFogColor")				node = new MaterialGenerator.HeightFogColorNode();
				if (itemString == "LightVector")				node = new MaterialGenerator.LightVectorNode();
				if (itemString == "LocalNormal")				node = new MaterialGenerator.LocalNormalNode();
				if (itemString == "LocalBinormal")				node = new MaterialGenerator.LocalBinormalNode();
				if (itemString == "LocalTangent")				node = new MaterialGenerator.LocalTangentNode();
				if (itemString == "LocalPosition")				node = new MaterialGenerator.LocalPositionNode();
				if (itemString == "ObjectWorldPosition")		node = new MaterialGenerator.ObjectWorldPositionNode();
				if (itemString == "ReflectionVector")			node = new MaterialGenerator.ReflectionVectorNode();
				if (itemString == "SunColor")					node = new MaterialGenerator.SunColorNode();
				if (itemString == "WorldNormal")				node = new MaterialGenerator.WorldNormalNode();
				if (itemString == "WorldPosition")				node = new MaterialGenerator.WorldPositionNode();
				if (itemString == "ScreenPosition")				node = new MaterialGenerator.ScreenPositionNode();


				// Start drag operation
				if (node != null && tv != null)
				{
					tv.DoDragDrop(node, DragDropEffects.Copy);
				}
			}
		}
		#region " Windows Form Designer generated code "

		//Form overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The list of node entries; it sits below the search box, starting at y = 20.
		/// </summary>
		private TreeView treeViewNodes;
		/// <summary>
		/// Each change to its text reruns the search through textBoxSearch_TextChanged.
		/// </summary>
		private TextBox textBoxSearch;
		/// <summary>
		/// A small box to the right of the search box, showing an image from the resources.
		/// </summary>
		private Panel panelSearch;
		//Required by the Windows Form Designer

		private System.ComponentModel.Container components = null;

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NodesPanel));
            this.treeViewNodes = new System.Windows.Forms.TreeView();
            this.textBoxSearch = new System.Windows.Forms.TextBox();
            this.panelSearch = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // treeViewNodes
            // 
            this.treeViewNodes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeViewNodes.HideSelection = false;
            this.treeViewNodes.HotTracking = true;
            this.treeViewNodes.Location = new System.Drawing.Point(0, 20);
            this.treeViewNodes.Name = "treeViewNodes";
            this.treeViewNodes.ShowLines = false;
            this.treeViewNodes.ShowPlusMinus = false;
            this.treeViewNodes.ShowRootLines = false;
            this.treeViewNodes.Size = new System.Drawing.Size(246, 484);
            this.treeViewNodes.TabIndex = 1;
            // 
            // textBoxSearch
            // 
            this.textBoxSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxSearch.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.textBoxSearch.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.textBoxSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxSearch.Location = new System.Drawing.Point(0, 0);
            this.textBoxSearch.Name = "textBoxSearch";
            this.textBoxSearch.Size = new System.Drawing.Size(226, 20);
            this.textBoxSearch.TabIndex = 3;
            this.textBoxSearch.TextChanged += new System.EventHandler(this.textBoxSearch_TextChanged);
            // 
            // panelSearch
            // 
            this.panelSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panelSearch.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
            this.panelSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.panelSearch.Location = new System.Drawing.Point(226, 0);
            this.panelSearch.Name = "panelSearch";
            this.panelSearch.Size = new System.Drawing.Size(20, 20);
            this.panelSearch.TabIndex = 4;
            // 
            // NodesPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(246, 504);
            this.Controls.Add(this.panelSearch);
            this.Controls.Add(this.treeViewNodes);
            this.Controls.Add(this.textBoxSearch);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "NodesPanel";
            this.Text = "Nodes";
            this.ResumeLayout(false);
            this.PerformLayout();
		}

		/// <summary>
		/// Each keystroke first restores the full tree, which also renews m_TreeNodes, so clearing
		/// the box alone brings all categories back. For "col", the categories are searched in
		/// order, and the tree ends up holding AmbientColor, FogColor, HeightFogColor, SunColor,
		/// "VertexColor  (V)" and MeshVertexColor as one flat list with no headers.
		/// </summary>
		private void textBoxSearch_TextChanged(object sender, EventArgs e)
		{
			this.treeViewNodes.Nodes.Clear();
			this.InitializeTreeView();

			if (textBoxSearch.Text != "")
			{
				// Removes the freshly built categories, so only the matches found below are shown.
				this.treeViewNodes.Nodes.Clear();

				List<TreeNode> foundNodes = new List<TreeNode>();

				// Find matching nodes
				foreach (TreeNode node in m_TreeNodes)
				{
					// Each search starts from the categories of the rebuild just done, and the
					// matching entries are then added to the tree's top level.
					this.FindMatchingTreeNodes(node, foundNodes, textBoxSearch.Text);
				}

				// Show only these nodes
				this.treeViewNodes.Nodes.AddRange(foundNodes.ToArray());
			}
		}
		#endregion

	}

}
