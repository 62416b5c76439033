/*
 * Hosts a node graph editor in a dockable panel and creates material nodes from a held key plus a
 * mouse click. GraphKeyDown stores the held key in m_PressedKey, GraphMouseClick reads it to
 * choose the node type and places the node at the click point mapped into graph space, and
 * GraphKeyUp clears it. SetInfo is called separately to show shader statistics, coloring each
 * count label by fixed thresholds.
 */
using AlnoTix;
using NodeGraph;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MaterialGenerator;
using DortaLor;

namespace LSMaterialPlugin
{
	public partial class NodeGraphPanel : DockContent
	{
		/// <summary>
		/// The key currently held over the graph, or Keys.None; this is the only state shared
		/// between the key handlers and the click handler.
		/// </summary>
		Keys m_PressedKey;

		public NodeGraphPanel()
		{
			InitializeComponent();

			HideOnClose = true;

            // Only the info and error labels are cleared here; the statistics labels keep their
            // designer text until SetInfo runs.
            labelInfo.Text = String.Empty;
            labelError.Text = String.Empty;

            m_PressedKey = Keys.None;

            nodeGraph1.MouseClick += GraphMouseClick;
            nodeGraph1.KeyDown += GraphKeyDown;
            nodeGraph1.KeyUp += GraphKeyUp;
		}

		public NodeGraph.NodeGraph nodeGraph
		{
			get
			{
				return nodeGraph1;
			}
		}

		public Label LabelInfo
		{
			get
			{
				return labelInfo;
			}
		}

		public Label LabelError
		{
			get
			{
				return labelError;
			}
		}

		/// <summary>
		/// Each key check is independent, but since m_PressedKey holds one value, at most one
		/// branch sets nodeToAdd. A click with no mapped key held adds nothing.
		/// </summary>
		public void GraphMouseClick(object sender, MouseEventArgs e)
		{
			MaterialFragmentNode nodeToAdd = null;

			if (m_PressedKey == Keys.A)
            {
				nodeToAdd = new AddNode();
			}

			if (m_PressedKey == Keys.C)
			{
				nodeToAdd = new ClampNode();
			}

			if (m_PressedKey == Keys.D)
			{
				nodeToAdd = new DivideNode();
			}

			if (m_PressedKey == Keys.E)
			{
				nodeToAdd = new PowerNode();
			}

			if (m_PressedKey == Keys.F)
			{
				nodeToAdd = new FresnelNode();
			}

			if (m_PressedKey == Keys.I)
			{
				nodeToAdd = new IfNode();
			}

			if (m_PressedKey == Keys.L)
			{
				nodeToAdd = new LinearInterpolateNode();
			}

			if (m_PressedKey == Keys.M)
			{
				nodeToAdd = new MultiplyNode();
			}

			if (m_PressedKey == Keys.N)
			{
				nodeToAdd = new NormalizeNode();
			}

			if (m_PressedKey == Keys.O)
			{
				nodeToAdd = new OneMinusNode();
			}

            if (m_PressedKey == Keys.P)
            {
                nodeToAdd = new PannerNode();
            }

            if (m_PressedKey == Keys.R)
            {
                nodeToAdd = new RotatorNode();
            }

            if (m_PressedKey == Keys.S)
            {
                nodeToAdd = new SubtractNode();
            }

			// With textures selected, one node per texture is created and this method returns
			// early; with none, it falls back to a single Texture2DNode whose TextureGUID is never
			// set.
			if (m_PressedKey == Keys.T)
			{
				// Create a node for each selected texture

				List<Node> nodes = new List<Node>();

				SelectionSet sel = SelectionManager.Instance.CurrentSelection;

				for (int i = 0; i < sel.Count; ++i)
				{
					TextureResource tex = sel[i] as TextureResource;

					if (tex != null)
					{
						Texture2DNode tex2DNode = new Texture2DNode();
						tex2DNode.TextureGUID = tex.GUID.ToString();
						nodes.Add(tex2DNode);
					}
				}

				if (nodes.Count > 0)
				{
					for (int i = 0; i < nodes.Count; ++i)
					{
						Node curNode = nodes[i];

						PointF editorLoc = e.Location;
						PointF loc = nodeGraph1.GetTransformedLocation(editorLoc);

						// Nodes are stacked 150 units apart, starting half the total span above
						// the click. For example, with 3 textures and a click mapped to Y=400, the
						// first starts at 400-225=175, then 325 and 475.
						curNode.Location = new PointF((float)loc.X, (float)(loc.Y - nodes.Count * 150.0 * 0.5 + i * 150.0));

						nodeGraph1.AddNode(curNode);
					}

					// The new nodes are passed to SelectNodes so they are selected right after
					// being added.
					nodeGraph1.SelectNodes(nodes);

                    return;
				}

				nodeToAdd = new Texture2DNode();
			}

			if (m_PressedKey == Keys.U)
			{
				nodeToAdd = new UVNode();
			}

            if (m_PressedKey == Keys.V)
			{
				nodeToAdd = new VertexColorNode();
			}

            if (m_PressedKey == Keys.W)
			{
				nodeToAdd = new WindPropertiesNode();
			}

            if (m_PressedKey == Keys.D1)
			{
				nodeToAdd = new ConstantFloatNode();
			}

            if (m_PressedKey == Keys.D2)
            {
                nodeToAdd = new ConstantVector2Node();
            }

            if (m_PressedKey == Keys.D3)
			{
				nodeToAdd = new ConstantVector3Node();
			}

			if (m_PressedKey == Keys.D4)
			{
				nodeToAdd = new ConstantVector4Node();
			}

			if (nodeToAdd != null)
			{
				PointF editorLoc = e.Location;
				// The click point is in editor coordinates and must be mapped into graph space
				// before placing the node.
				PointF loc = nodeGraph1.GetTransformedLocation(editorLoc);

				nodeToAdd.Location = new PointF((float)loc.X, (float)loc.Y);

				nodeGraph1.AddNode(nodeToAdd);

                List<Node> nodes = new List<Node>(1);
                nodes.Add(nodeToAdd);
                nodeGraph1.SelectNodes(nodes);
			}
		}

		public void GraphKeyDown(object sender, KeyEventArgs e)
		{
			// Every key press overwrites the stored key, so the last key pressed decides the node
			// type.
			m_PressedKey = (Keys)e.KeyValue;

			// Home key
			if (e.KeyValue == (int)Keys.Home)
			{
				// Only the first MaterialNode in the graph's node order is centered.
				foreach (Node node in nodeGraph1.Nodes)
				{
					if (node is MaterialNode)
					{
						nodeGraph1.CenterNode(node);
						break;
					}
				}
			}
		}

		public void GraphKeyUp(object sender, KeyEventArgs e)
		{
			// if the key being released is the same key that was pressed reset
			if (((Int32)m_PressedKey) == e.KeyValue)
			{
				m_PressedKey = Keys.None;
			}
		}

		public void SetInfo(
			int vsInstr,
			int psInstr,
			int vsSamplers,
			int psSamplers,
            int constantCount)
		{
			Color orange = Color.DarkOrange;
			labelInfo.ForeColor = orange;

			// Thresholds use strict greater-than: 75 instructions stays green, 76 turns yellow,
			// and 126 turns red. The pixel shader's yellow band starts above 85 instead.
			if (vsInstr > 125)
			{
				labelVSInstructions.ForeColor = Color.Red;
			}
			else if (vsInstr > 75)
			{
				labelVSInstructions.ForeColor = Color.Yellow;
			}
			else
			{
				labelVSInstructions.ForeColor = Color.Green;
			}

			if (psInstr > 125)
			{
				labelPSInstructions.ForeColor = Color.Red;
			}
			else if (psInstr > 85)
			{
				labelPSInstructions.ForeColor = Color.Yellow;
			}
			else
			{
				labelPSInstructions.ForeColor = Color.Green;
			}

			if (vsSamplers > 3)
			{
				labelVSSamplers.ForeColor = Color.Red;
			}
			else if (vsSamplers > 1)
			{
				labelVSSamplers.ForeColor = Color.Yellow;
			}
			else
			{
				labelVSSamplers.ForeColor = Color.Green;
			}

			if (psSamplers > 10)
			{
				labelPSSamplers.ForeColor = Color.Red;
			}
			else if (psSamplers > 6)
			{
				labelPSSamplers.ForeColor = Color.Yellow;
			}
			else
			{
				labelPSSamplers.ForeColor = Color.Green;
			}

            labelInfo.Text = "Statistics (1 Dir Light, Static, Forward):";
            labelVSInstructions.Text = "- VS Instr: " + vsInstr;
            labelPSInstructions.Text = "- PS Instr: " + psInstr;
            // The sampler labels show fixed limits of 4 for the vertex shader and 12 for the pixel
            // shader. The constant count label is never recolored here.
            labelVSSamplers.Text = "- VS Samplers: " + vsSamplers + "/" + 4;
            labelPSSamplers.Text = "- PS Samplers: " + psSamplers + "/" + 12;
            labelConstCount.Text = "- Constant Count: " + constantCount;
		}
	}
}
