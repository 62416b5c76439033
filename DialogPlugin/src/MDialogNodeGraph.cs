#define DEBUG

using System;

using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using NodeGraph;

namespace AlreRio
{
    public partial class MDialogNodeGraph : NodeGraph.NodeGraph
    {
        // --------------------------
        protected Size m_OldClientSize;

        protected MTooltipManager m_TooltipManager;

        protected CustomHScroll m_HScroll;
        protected CustomVScroll m_VScroll;
        protected bool m_UpdateHScroll;
        protected bool m_UpdateVScroll;

        // -- I hate that I need this; whatever!
        protected bool m_ScaleLocked;

        protected int m_LayoutLocked;

        protected bool m_ReadOnly;
        // --------------------------

        protected bool m_NodeFilterSelectionRequested;
        protected FilterNodeSelection m_NodeSelectionFilterDelegate;
        protected OnNodeSelectionFilterEscaped m_NodeSelectionEscapedDelegate;
        
        // -- Used for selecting Nodes.
        protected bool m_SelectCenter;
        protected bool m_ZoomCenter;

        // -- node that will be centered on
        protected Node m_CenterTarget;

        // -- list of nodes we will be selecting if we are selecting
        protected readonly List<Node> m_SelectSet;

        // -- Internal layout manager
        protected MDialogLayoutManager m_LayoutManager;
                
        // -- Default constructor.  Don't allow anything else; we always create layout managers for all node graphs
        public MDialogNodeGraph()
        {
            m_ScaleLocked = false;
            m_LayoutLocked = 0;
            m_ReadOnly = false;

            // -- Node selection callbacks; will only be set when needed
			m_NodeFilterSelectionRequested = false;
			m_NodeSelectionFilterDelegate = null;
			m_NodeSelectionEscapedDelegate = null;

            m_SelectCenter = false;
            m_ZoomCenter = true;
            m_SelectSet = new List<Node>();

            try
            {
                this.m_LayoutManager = new MDialogLayoutManager(this);
            
                // set controls up
                this.m_OldClientSize = Size.Empty;
                m_TooltipManager = new MTooltipManager(this);
                this.MinimumScale = 0.05f;                
            }
            catch
            {
                this.Dispose();
                throw;
            }
        }

        // -- dynamic default behavior                
        public override void Refresh()
        {
            if(m_LayoutLocked == 0)
            {
                base.Refresh();
                RefreshBounds();
            }
        }

		/// <summary>
		/// Rebuilds the scroll bars from the screen-space extent of all nodes, each widened by
		/// NODE_BORDER, plus the client origin. The minimums are clamped to zero or below, so the
		/// scroll offset is always the distance the content reaches left of or above the view.
		/// Example: minX -150, maxX 900, client width 800, no vertical bar. Then range is 1050,
		/// Maximum is 1050 - 800 + 80 (LargeChange) = 330, and Value is 150.
		/// </summary>
		public void RefreshBounds()
		{
			float minX = float.MaxValue;
			float maxX = float.MinValue;
			float minY = float.MaxValue;
			float maxY = float.MinValue;

			// The matrices must be current before any point is transformed, or the extents would
			// use the previous pan and zoom.
			this.UpdateMatrices();

			foreach (Node node in m_Nodes)
			{
				// Location is transformed as a point and the size as vectors, so translation moves
				// only the corner and scale applies to both.
				PointF[] points = new PointF[1] { node.Location };
				
				// -- Transform these bounds to screen space.
				m_TransformMatrix.TransformPoints(points);
				PointF[] vectors = new PointF[2] { new PointF(node.Bounds.Width, 0), new PointF(0, node.Bounds.Height) };
				m_TransformMatrix.TransformVectors(vectors);

				float curMinX = points[0].X;
				float curMaxX = points[0].X + vectors[0].X;
				minX = Math.Min(minX, curMinX - (float) MNodeUIConstants.NODE_BORDER);
				maxX = Math.Max(maxX, (float) MNodeUIConstants.NODE_BORDER + curMaxX);

				float curMinY = points[0].Y;
				float curMaxY = points[0].Y + vectors[1].Y;
				minY = Math.Min(minY, curMinY - (float) MNodeUIConstants.NODE_BORDER);
				maxY = Math.Max(maxY, (float) MNodeUIConstants.NODE_BORDER + curMaxY);
			}

			// get client bounds
			Rectangle clientRect = ClientRectangle;
			
			// -- Transform these bounds to screen space.
			PointF[] clientPoints = new PointF[2] { new PointF(0, 0), new PointF(clientRect.Width, clientRect.Height) };
			m_TransformMatrix.TransformPoints(clientPoints);
			
			// The client origin is folded into the minimum so content panned off the top or left
			// still counts as overflow.
			minX = (float) Math.Floor(Math.Min(minX, clientPoints[0].X));
			minX = Math.Min(minX, 0);
			maxX = (float) Math.Ceiling(maxX);
			minY = (float) Math.Floor(Math.Min(minY, clientPoints[0].Y));
			minY = Math.Min(minY, 0);
			maxY = (float) Math.Ceiling(maxY);

			// A bar is needed only when content spills past either edge. An empty graph keeps the
			// float extremes only for max, and both bars then stay hidden.
			bool needHScroll = minX < 0 || (double) maxX > clientRect.Width;
			bool needVScroll = minY < 0 || (double) maxY > clientRect.Height;

			// Records the value being written so the catch below can tell whether it was under or
			// over the bar's range.
			int inValue = -1;

			try
			{
				if (needHScroll)
				{
					float absScale = Math.Max(maxX, clientRect.Width);
					float negScale = Math.Min(minX, 0);
					float offset = Math.Abs(negScale);
					float range = absScale - negScale;

					// The bar is rebuilt only when it first appears or was flagged dirty by a pan,
					// zoom, resize or node change. A thumb the user is dragging is therefore not
					// reset under them.
					if (!m_HScroll.Visible || m_UpdateHScroll)
					{
						m_HScroll.SmallChange = clientRect.Width / 20;
						m_HScroll.LargeChange = clientRect.Width / 10;
						m_HScroll.Minimum = 0;
						// WinForms can only reach Maximum - LargeChange + 1 with the thumb, so
						// LargeChange is added back below. When both bars show, the other bar's
						// thickness is added so the last column is not hidden beneath it.
						m_HScroll.Maximum = (int) range - clientRect.Width;
						if (needVScroll) m_HScroll.Maximum += m_VScroll.Width;
						m_HScroll.Maximum += m_HScroll.LargeChange;
						int offsetInt = (int) offset;
						inValue = offsetInt;
						m_HScroll.Value = offsetInt;
						m_HScroll.Value = offsetInt;
						m_HScroll.Visible = true;
						m_UpdateHScroll = false;
					}
				}
				else
				{
					m_HScroll.Visible = false;
				}
			}
			catch (ArgumentException exp)
			{
				System.Diagnostics.Debug.Assert(false, "Exception thrown while setting horizontal scrollbar!" + exp);
				if (inValue < m_HScroll.Minimum)
				{
					System.Diagnostics.Debug.Assert(false, "Setval  too small!");
					m_HScroll.Value = m_HScroll.Minimum;
					m_HScroll.Value = m_HScroll.Minimum;
				}
				else
				{
					System.Diagnostics.Debug.Assert(false, "Setval  too big!");
					m_HScroll.Value = m_HScroll.Maximum;
					m_HScroll.Value = m_HScroll.Maximum;
				}
			}
			try
			{
				if (needVScroll)
				{
					// Same calculation as the horizontal bar, using heights. The horizontal bar's
					// height is added when both bars are shown.
					float absScale = Math.Max(maxY, clientRect.Height);
					float negScale = Math.Min(minY, 0);
					float offset = Math.Abs(negScale);
					float range = absScale - negScale;

					if (!m_VScroll.Visible || m_UpdateVScroll)
					{
						m_VScroll.SmallChange = clientRect.Height / 20;
						m_VScroll.LargeChange = clientRect.Height / 10;
						m_VScroll.Minimum = 0;
						m_VScroll.Maximum = (int) range - clientRect.Height;
						if (needHScroll) m_VScroll.Maximum += m_HScroll.Height;
						m_VScroll.Maximum += m_VScroll.LargeChange;
						int offsetInt = (int) offset;
						inValue = offsetInt;
						m_VScroll.Value = offsetInt;
						m_VScroll.Value = offsetInt;
						m_VScroll.Visible = true;
						m_UpdateVScroll = false;
					}
				}
				else
				{
					m_VScroll.Visible = false;
				}
			}
			catch (ArgumentException exp)
			{
				System.Diagnostics.Debug.Assert(false, "Exception thrown while setting vertical scrollbar!" + exp);
				if (inValue < m_VScroll.Minimum)
				{
					System.Diagnostics.Debug.Assert(false, "Setval  too small!");
					m_VScroll.Value = m_VScroll.Minimum;
					m_VScroll.Value = m_VScroll.Minimum;
				}
				else
				{
					System.Diagnostics.Debug.Assert(false, "Setval  too big!");
					m_VScroll.Value = m_VScroll.Maximum;
					m_VScroll.Value = m_VScroll.Maximum;
				}
			}
		}

        // initialize graph
        public void Init()
        {            
            // set renderer
            this.SetCustomNodeGraphRenderer(new MDialogNodeRenderer());

            // hook up some frequently used functionality            
            this.NodeAdded += new EventHandler<AcceptNodeEventArgs>(OnDialogGraphNodeMoved);
            this.Resize += new EventHandler(Resized);
            this.DragElementMoved += new EventHandler<DragElementMovedEventArgs>(OnDragElementMoved);
            this.ConnectionAdded += new EventHandler<AcceptNodeConnectionEventArgs>(OnDialogNodeConnectionAdded);
            this.ConnectionRemoved += new EventHandler<AcceptNodeConnectionEventArgs>(OnDialogNodeConnectionRemoved);
            this.m_CenterTarget = null;
            this.m_SelectCenter = false;
            this.m_ZoomCenter = true;
            this.Leave += new EventHandler(OnFocusLeave);

            this.ClientSizeChanged += new EventHandler(OnClientSizeChanged);

            // -- Set the old client size.  This will be used for updating the scroll bars...
            Size clientSize = this.ClientSize;
            this.m_OldClientSize = clientSize;

            // scrollbars
            this.InitScrollbars();
        }

        // -- Finds the first form from the control that actually has a parent...
        public Form FindParentForm()
        {
            // -- Find node graph's parent.  Ensure that this grabs the MDI parent or if it doesn't exist
            // -- it just grabs the actual form that we're in...
            Form nodeGraphForm = this.FindForm();
            // -- A graph in a dock window belongs to the form holding the dock panel.
            WeifenLuo.WinFormsUI.Docking.DockContent dockContent = nodeGraphForm as WeifenLuo.WinFormsUI.Docking.DockContent;
            if(dockContent != null && dockContent.DockPanel != null)
            {
                nodeGraphForm = dockContent.DockPanel.FindForm();
            }

            // -- Just an assert, this will assert during editing in the designer but that's it....
            System.Diagnostics.Debug.Assert(nodeGraphForm != null, " Dialog graph without parent form?");

            if(nodeGraphForm != null
            && nodeGraphForm.MdiParent != null)
            {
                return nodeGraphForm.MdiParent;
            }

            return nodeGraphForm;
        }

        /// <summary>
        /// Marks only the axis that actually moved, so a purely vertical pan does not rebuild the
        /// horizontal bar.
        /// </summary>
        public override void Translate(float deltaX, float deltaY)
        {
            base.Translate(deltaX, deltaY);
            if (deltaX != 0)
                m_UpdateHScroll = true;
            if (deltaY != 0)
                m_UpdateVScroll = true;
        }

        /// <summary>
        /// While LockScale(true) is in effect, every scale change is dropped, including the reset
        /// to 1.0 in DoCenterOnNode.
        /// </summary>
        public override void SetScale(float scale)
        {
            // don't scale if we're locked
            if (m_ScaleLocked == false)
            {
                base.SetScale(scale);
                m_UpdateVScroll = true;
                m_UpdateHScroll = true;            
            }
        }

        /// <summary>
        /// Wrapped in the layout lock so the base add and the hookup below happen under one
        /// suspended layout. This also nests correctly inside AddNodes.
        /// </summary>
        public override bool AddNode(Node node)
        {
            this.LockLayout();

            bool result = base.AddNode(node);
            if (result)
            {
                MDialogNode dialogNode = node as MDialogNode;
                if (dialogNode != null)
                {
                    dialogNode.ParentGraph = this;
                    dialogNode.BoundsChanged += new EventHandler<AcceptNodeEventArgs>(this.OnNodeBoundsChanged);
                    
                    // Only fully constructed nodes request centring. The actual scroll happens on
                    // the next Update tick.
                    if (dialogNode.FullyConstructed)
                    {
                        // -- center on the newly constructed node
                        this.m_CenterTarget = dialogNode;
                    }
                }
            }

            this.UnlockLayout();
            return result;
        }

        /// <summary>
        /// Runs a deferred centre request once and then clears it. Requests made between ticks
        /// collapse into the last one.
        /// </summary>
        public void Update(double currentTime, float deltaTime)
        {
            
            // -- update the recticle node positioning
            if (m_CenterTarget != null)
            {
                // -- Update the position of the nodes so we can center them
                if (m_SelectCenter == true)
                {
                    // A select-and-centre request selects the stored set before moving. The move
                    // either zooms (CenterNode) or keeps the current scale.
                    SelectNodes(m_SelectSet);
                    if (m_ZoomCenter == true)
                    {
                        this.CenterNode(m_CenterTarget);
                    }
                    else
                    {
                        this.CenterNodeWithoutZoom(m_CenterTarget);
                    }
                }
                else
                {
                    // -- collect all the points we need to consider

                    // -- current node location
                    PointF[] points = new PointF[1] { m_CenterTarget.Location };

                    // -- Transform these bounds to screen space.
                    m_TransformMatrix.TransformPoints(points);

                    // Without a selection, the view is shifted just far enough to show the node's
                    // far edge plus twice NODE_BORDER. It is not centred. Example: client width
                    // 800, node right edge at 790 on screen; the view shifts left by 790 +
                    // 2*NODE_BORDER - 800.
                    PointF[] vectors = new PointF[2] { new PointF(m_CenterTarget.Bounds.Width, 0), new PointF(0, m_CenterTarget.Bounds.Height) };
                    
                    // -- Transform these bounds to screen space.
                    m_TransformMatrix.TransformVectors(vectors);

                    PointF nodePoint = points[0];
                    // -- current node max extents
                    float curMaxX = nodePoint.X + vectors[0].X;
                    float curMaxY = nodePoint.Y + vectors[1].Y;



                    // -- screen size
                    Rectangle clientRect = this.ClientRectangle;

                    
                    float offsetX = (MNodeUIConstants.NODE_BORDER * 2) + curMaxX;
                    float offsetY = (MNodeUIConstants.NODE_BORDER * 2) + curMaxY;
                    float recenterX = 0.0f;
                    float recenterY = 0.0f;

                    // -- if the end of the node is off the right hand side of the screen
                    if (offsetX > clientRect.Width)
                    {
                        // -- Recenter at the end of the node
                        recenterX = offsetX - clientRect.Width;
                    }
                    // -- if the beginning of the node is off the left hand side of the screen
                    else if (offsetX < 0)
                    {
                        // -- Recenter at the beginning of the node
                        recenterX = -(vectors[0].X - offsetX);
                    }

                    // -- if the bottom of the node is below the bottom of the screen
                    if (offsetY > clientRect.Height)
                    {
                        // -- Recenter at the bottom of the node
                        recenterY = offsetY - clientRect.Height;
                    }
                    // -- if the top of the node is above the top of the screen
                    else if (offsetY < 0)
                    {
                        // -- Recenter at the top of the node
                        recenterY = -(vectors[1].Y - offsetY);
                    }

                    // Negated because Translate moves the view contents, and the content must move
                    // opposite to the overflow.
                    Translate(-recenterX, -recenterY);
                }

                // -- reset everything
                m_CenterTarget = null;
                // The flags are reset so that a later CenterOnNodeAndSelect(node, selection),
                // which does not set zoom, defaults to zooming.
                m_SelectCenter = false;
                m_ZoomCenter =  true;

                Refresh();
            }
            // The tooltip timer advances every tick, whether or not any centring happened.
            m_TooltipManager.Update(deltaTime);
        }

        // -- simple helpers

        // -- controls centering
        public void CenterOnNode(MDialogNode node)
        {
            // Centres immediately, while the Node overload only queues for Update. Which one runs
            // depends on the static type of the argument.
            this.DoCenterOnNode(node);
        }
        public void CenterOnNode(Node node)
        {
            this.m_CenterTarget = node;
            this.m_SelectCenter = false;
        }
        public void CenterOnNodeAndSelect(Node node)
        {
            List<Node> selection = new List<Node>();
            selection.Add(node);
            CenterOnNodeAndSelect(node, selection);
        }
        public void CenterOnNodeAndSelect(Node node, List<Node> selection, bool zoom)
        {
            this.m_CenterTarget = node;
            this.m_SelectCenter = true;
            this.m_ZoomCenter = zoom;
            this.m_SelectSet.Clear();
            this.m_SelectSet.AddRange(selection);
        }
        /// <summary>
        /// Leaves m_ZoomCenter as it stands, which is true unless a zoom=false request is still
        /// pending.
        /// </summary>
        public void CenterOnNodeAndSelect(Node node, List<Node> selection)
        {
            this.m_CenterTarget = node;
            this.m_SelectCenter = true;
            this.m_SelectSet.Clear();
            this.m_SelectSet.AddRange(selection);
        }

		public void LockScale(bool @lock)
		{
			m_ScaleLocked = @lock;
		}
        // -- Populates the nodegraph with the latest from the dialog source
        public void AddNodesFromDialog(IDialog dialog)
        {            
            // -- We don't want to add anything if we don't have a valid conversation pointer
            if (dialog != null)
            {                
                // -- get all lines
                List<MDialogNode> nodeList = new List<MDialogNode>();
                dialog.GetNodes(nodeList);
                this.AddNodes(nodeList, dialog);
            }            
        }

        /// <summary>
        /// Bulk-adds nodes for a dialog. Both layout locks are held so that only one layout pass
        /// happens at the end. dialog must be non-null, because NeedsLayout is read and written
        /// unconditionally.
        /// </summary>
        public void AddNodes(List<MDialogNode> nodes, IDialog dialog)
        {
            LockLayout();
            this.m_LayoutManager.LockLayout();
            MDialogNode node;

            List<Node> createdNodes = new List<Node>();
            Graphics graphics = this.CreateGraphics();
            // Detached while connections are rebuilt from node data. Otherwise each Connect would
            // append the child again to the very list being read.
            ConnectionAdded -= new EventHandler<AcceptNodeConnectionEventArgs>(OnDialogNodeConnectionAdded);
            
            // -- First, make the new nodes
            foreach (MDialogNode curNode in nodes)
            {
                node = curNode;

                // Bounds are measured with a shared Graphics before adding. Location and bounds
                // are captured so they stand after AddNode, whatever the base does with them.
                node.UpdateBounds((MDialogNodeRenderer)m_NodegraphRenderer, graphics);
                PointF location = node.Location;
                RectangleF bounds = node.Bounds;

                AddNode(node);
                node.Location = location;
                node.Bounds = bounds;
                createdNodes.Add(node);
            }

            if ( graphics != null )
            {
                graphics.Dispose();
            }

            // -- Now go through and create node connections for the nodes we created
            SetUpConnections(nodes, dialog);
            ConnectionAdded += new EventHandler<AcceptNodeConnectionEventArgs>(OnDialogNodeConnectionAdded);

            // Saved dialogs keep their positions. Only dialogs flagged NeedsLayout get a full
            // layout pass, and the flag is cleared afterwards.
            if (dialog.NeedsLayout == true)
            {
                m_LayoutManager.PerformNodeLayout(createdNodes);
            }
            else
            {
                m_LayoutManager.RefreshNodes(createdNodes);
            }

            IDisposable disposableNodeList = createdNodes as IDisposable;
            if (disposableNodeList != null)
            {
                disposableNodeList.Dispose();
            } 

            dialog.NeedsLayout = false;
            this.m_LayoutManager.UnlockLayout();
            this.UnlockLayout();
            Invalidate();
        }

        // -- This is a seperate step to prevent changing existing nodegraphs when
        // -- performing copy, paste, undo, etc. Since those operations work differently,
        // -- we just handle connections there
        public void SetUpConnections(List<MDialogNode> nodes, IDialog dialog)
        {
            foreach (MDialogNode curNode in nodes)
            {
                List<string> children = new List<string>();
                curNode.Properties.GetChildren(children);
                foreach (string childUUID in children)
                {                    
                    MDialogNode child = dialog.GetNodeByUUID(childUUID);
                    Debug.Assert(child != null, "Failed to find child node!");
                    this.Connect(curNode.GetOutput(0), child.GetInput(0));
                }
            }
        }

        /// <summary>
        /// Measures each node before layout. Every entry must be an MDialogNode, or the cast
        /// throws.
        /// </summary>
        public void RelayoutNodes(List<Node> nodes)
        {
            LockLayout();
            this.m_LayoutManager.LockLayout();

            Graphics graphics = this.CreateGraphics();
            List<Node> createdNodes = new List<Node>();
            foreach (Node curNode in nodes)
            {
                MDialogNode node = (MDialogNode) curNode;
                node.UpdateBounds((MDialogNodeRenderer)m_NodegraphRenderer, graphics);

                createdNodes.Add(node);
            }

            if ( graphics != null )
            {
                graphics.Dispose();
            }

            m_LayoutManager.PerformNodeLayout(createdNodes);
            
            IDisposable disposableNodeList = createdNodes as IDisposable;
            if (disposableNodeList != null)
            {
                disposableNodeList.Dispose();
            }

			this.m_LayoutManager.UnlockLayout();
            this.UnlockLayout();
            this.Invalidate();
        }

        // -- Do a full node layout for all nodes
        public void RelayoutNodes()
        {
            RelayoutNodes(base.Nodes);
        }


		/// <summary>
		/// Enters pick mode. Only one request may be outstanding; the previous one must have been
		/// accepted or escaped.
		/// </summary>
		public void RequestNodeSelection(FilterNodeSelection filterDelegate, OnNodeSelectionFilterEscaped escapeDelegate)
		{
			// -- Verify the current state.
			Debug.Assert(m_NodeFilterSelectionRequested == false
				&& m_NodeSelectionEscapedDelegate == null
				&& m_NodeSelectionFilterDelegate == null, 
				"Selection filter requested while the old one hasn't been properly handled!");

			// -- Set the cursor state to allow us to select nodes.
			m_NodeFilterSelectionRequested = true;
			m_NodeSelectionEscapedDelegate = escapeDelegate;
			m_NodeSelectionFilterDelegate = filterDelegate;
			Cursor = System.Windows.Forms.Cursors.Cross;
		}

        /// <summary>
        /// Raises OnNodesRemoved directly, with no cancellable OnNodesRemoving first. Nodes not in
        /// this graph are ignored.
        /// </summary>
        public void RequestDelete(MDialogNode node)
        {
            if (m_Nodes.Contains(node))
            {
                List<NodeGraph.Node> selection = new List<NodeGraph.Node>();
                selection.Add(node);
                raise_OnNodesRemoved(this, new NodeGraph.AcceptNodeEventArgs(selection));

                base.RemoveNode(node);

                if ( node != null )
                {
                    node.Dispose();
                }
            }
        }

		public bool HasNodeSelectionFilter()
		{
			return ( m_NodeFilterSelectionRequested == true );
		}

		/// <summary>
		/// The filter state is cleared before the escape callback runs, so the callback sees the
		/// graph out of pick mode.
		/// </summary>
		public void EscapeSelectionFiltering()
		{
			if (m_NodeFilterSelectionRequested == true)
			{
				m_NodeFilterSelectionRequested = false;
				m_NodeSelectionFilterDelegate = null;

				if (m_NodeSelectionEscapedDelegate != null)
				{
					m_NodeSelectionEscapedDelegate();
				}
				m_NodeSelectionEscapedDelegate = null;

				Cursor = System.Windows.Forms.Cursors.Arrow;
			}
		}

        // -- Controls whether or not the nodegraph does any updating of all its child elements.  Useful for doing
        // -- large batch updates or some such -- When updating the whole thing, this can save tons by only allowing
        // -- the graph to update when all changes are complete
        public void LockLayout()
        {
            ++m_LayoutLocked;
            if(m_LayoutLocked == 1)
            {
                SuspendLayout();
            }
        }

        public void UnlockLayout()
        {
            --m_LayoutLocked;
            if(m_LayoutLocked == 0)
            {
                ResumeLayout();
            }
        }

        public void ForceUpdateScroll()
        {
            m_UpdateVScroll = true;
            m_UpdateHScroll = true;
        }
        public bool ReadOnly
        {
            get { return m_ReadOnly; }
            set { m_ReadOnly = value; }
        }

        /// <summary>
        /// Centres on the first node of the focus element, which is either a single Node or a
        /// NodeSelection. Nothing happens when nothing is focused.
        /// </summary>
        public void CenterOnSelectedNode()
        {
            List<Node> selection = new List<Node>();
            
            Node singleNode = FocusElement as Node;
            if (singleNode != null)
            {
                selection.Add(singleNode);
            }
            else
            {
                NodeSelection selectedNodes = FocusElement as NodeSelection;

                if (selectedNodes != null && selectedNodes.Nodes != null)
                {
                    foreach (Node node in selectedNodes.Nodes)
                    {
                        selection.Add(node);
                    }
                }
            }

            // -- Center on the first element in the selection set            
            if ( selection.Count > 0 )
            {
                DoCenterOnNode(selection[0]);
            }
        }
        // -- Mostly handles a call to base.ClearNodes() plus extra functions to clear out
        // -- anything else
        public override void ClearNodes()
        {
            base.ClearNodes();
            m_LayoutManager.Clear();
            m_TooltipManager.Clear();
        }

        // -- Event that gets triggered when nodes have been pasted into the node graph, so
        // -- we can pull out some custom post paste logic that can be done at this level...
        public event EventHandler<AcceptNodeEventArgs> OnNodesPasted;
        
        // -- Event triggered before nodes are removed from the nodegraph.
        public event EventHandler<AcceptNodeEventArgs> OnNodesRemoving;

        // -- Event triggered when nodes are removed from the nodegraph
        public event EventHandler<AcceptNodeEventArgs> OnNodesRemoved;

		// -- Event triggered when a node is shift-clicked.
        public event EventHandler<MShiftClickNodeEventArgs> OnShiftClickNode;
    

        public void ShowTooltipForNode(MDialogNode node)
        {
            // Shows the tooltip for this node after a delay of 800, as passed to the tooltip
            // manager.
            m_TooltipManager.SetToolTip(node, 800);
        }
        public void ClearTooltipForNode(MDialogNode node)
        {
            m_TooltipManager.SetToolTip(null, 0);
        }

        // --------------------------------------------------------
        // --------------------------------------------------------
        // --------------------------------------------------------
        protected void InitScrollbars()
        {
            this.m_UpdateVScroll = false;
            this.m_UpdateHScroll = false;

            Control holder = this.Parent;

            m_HScroll = new CustomHScroll();
            m_VScroll = new CustomVScroll();
            m_HScroll.Dock = DockStyle.Bottom;
            m_VScroll.Dock = DockStyle.Right;
            m_HScroll.Visible = false;
            m_VScroll.Visible = false;
            holder.Controls.Add(m_HScroll);
            holder.Controls.Add(m_VScroll);
            m_HScroll.Scroll += new ScrollEventHandler(OnScroll);
            m_VScroll.Scroll += new ScrollEventHandler(OnScroll);
            m_HScroll.BringToFront();
            m_VScroll.BringToFront();
            m_HScroll.Minimum = 0;
            m_HScroll.Maximum = m_HScroll.LargeChange + 99;
            m_VScroll.Minimum = 0;
            m_VScroll.Maximum = m_VScroll.LargeChange + 99;
        }

        // -- Handler for client size changed in the node graph
        protected void OnClientSizeChanged(object sender, EventArgs e)
        {
            Size newSize = this.ClientSize;
            PointF oldTransformLocation = this.GetTransformedLocation(new PointF(m_OldClientSize.Width - 1, m_OldClientSize.Height - 1));
            PointF newTransformLocation = this.GetTransformedLocation(new PointF(newSize.Width - 1, newSize.Height - 1));
            float dx = newTransformLocation.X - oldTransformLocation.X;
            float dy = newTransformLocation.Y - oldTransformLocation.Y;
            this.Translate(dx, dy);
            this.m_OldClientSize = newSize;

            this.Refresh();
        }


        // -- Handler for scrolling in the node graph
        protected void OnScroll(object sender, ScrollEventArgs e)
        {
            // The thumb delta is in screen pixels and is divided by the scale to get graph units.
            // Example: at scale 0.5, a thumb move of +20 translates by -40.
            float change = e.OldValue;
            float dx = e.NewValue - change;

            if (dx != 0)
            {
                if (sender == m_HScroll)
                {
                    this.Translate(-dx / m_Scale, 0);
                    // The dirty flag is cleared after Translate set it, so the bar being dragged
                    // is not rebuilt from the new extents mid-drag.
                    m_UpdateHScroll = false;
                }
                else if (sender == m_VScroll)
                {
                    this.Translate(0, -dx / m_Scale);
                    m_UpdateVScroll = false;
                }
                this.Refresh();
            }
        }
           
        // -- Handler for nodes being moved around in the nodegraph
        protected void OnDialogGraphNodeMoved(object sender, AcceptNodeEventArgs e)
        {
            m_UpdateVScroll = true;
            m_UpdateHScroll = true;
            Refresh();
        }

        // -- Handler for resizing the node graph
        protected void Resized(object sender, EventArgs e)
        {
            // Resize can fire before Init has created the bars, so refresh only once both exist.
            if (m_HScroll != null && m_VScroll != null)
            {
                m_UpdateVScroll = true;
                m_UpdateHScroll = true;
                
                Refresh();
            }
        }

        // -- If a node is connected to another node, it becomes the parent of the other node.  So that the data
        // -- in the XML is consistent we need to properly add the child
        protected void OnDialogNodeConnectionAdded(object sender, AcceptNodeConnectionEventArgs e)
        {
            if(ReadOnly == false)
            {
                NodeConnection connection = e.Connection;
                

                if (connection.From.ConnectorType == ConnectorType.Input)
                {
                    ((MDialogNode) (connection.From.Node)).Properties.AddChild(((MDialogNode) (connection.To.Node)).Properties.UUID);
                }
                else
                {
                    ((MDialogNode) (connection.To.Node)).Properties.AddChild(((MDialogNode) (connection.From.Node)).Properties.UUID);
                }
            }
        }

        // -- If a node is connected to another node, it becomes the parent of the other node.  So that the data
        // -- in the XML is consistent we need to remove the requisite child since we just removed it from the graph...
        protected void OnDialogNodeConnectionRemoved(object sender, AcceptNodeConnectionEventArgs e)
        {
            if(ReadOnly == false)
            {
                NodeConnection connection = e.Connection;

                if (connection.From.ConnectorType == ConnectorType.Input)
                {
                    ((MDialogNode) (connection.From.Node)).Properties.RemoveChild(((MDialogNode) (connection.To.Node)).Properties.UUID);
                }
                else
                {
                    ((MDialogNode) (connection.To.Node)).Properties.RemoveChild(((MDialogNode) (connection.From.Node)).Properties.UUID);
                }
            }
        }

        // -- When we leave the active form, we reset the selection state of the node graph.
		protected void OnFocusLeave(object sender, EventArgs e)
		{
			EscapeSelectionFiltering();
		}

        // -- When a node's bounds change, we want to refresh the NodeGraph
        protected void OnNodeBoundsChanged(object sender, AcceptNodeEventArgs e)
        {
            this.Invalidate();
        }

        // --------------------------------------------------------
        // --------------------------------------------------------
        // --------------------------------------------------------

       

        // -- special command handling
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // -- Shortcut keys
            // -- Copy: CTRL+C
            if (e.KeyCode == Keys.C && e.Control)
            {
                CopySelectedNodes();
            }            
            // -- Paste: CTRL+V
            else if (e.KeyCode == Keys.V && e.Control)
            {
                PasteSelectedNodes();
            }            
            // -- Cut: CTRL+X
            else if (e.KeyCode == Keys.X && e.Control)
            {
                CutSelectedNodes();
            }            
            // -- Delete: DELETE
            else if (e.KeyCode == Keys.Delete)
            {
                RemoveSelectedNodes();
            }
			// -- Center on Selection: HOME or J
			else if ( e.KeyCode == Keys.Home || e.KeyCode == Keys.J )
            {
				CenterOnSelectedNode();
			}
            else if (m_NodeFilterSelectionRequested && e.KeyCode == Keys.Escape)
            {
                EscapeSelectionFiltering();
            }
			
            base.OnKeyDown(e);
        }
        
        // -- special mouse handling
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // In pick mode, a left click offers the node under the cursor to the filter and does
            // not reach the base selection logic. Other buttons still behave normally.
            if(m_NodeFilterSelectionRequested)
            {
                // -- The first item we need to handle is node clicked if we're in 
                // -- selection filter mode
                if(e.Button == MouseButtons.Left)
                {
                    // -- transform mouse point to match node transformation
                    Point[] points = new Point[1] { e.Location };
                    this.m_TransformInverseMatrix.TransformPoints(points);
                    PointF transformedPoint = (PointF) points[0];

                    // -- Find a node and check to see if it's the right type of found elem
					UIElement selectedElement = FindElementAt(transformedPoint);
                    
					if ( selectedElement != null 
                    && selectedElement.UIElementType == UIElementType.Node )
	                {
                        DoFilterNodeSelection(selectedElement);
                    }
                }
                else
                {
                    base.OnMouseDown(e);
                }
            }
            else
            {
                // -- If we click with the left mouse button while holding Alt or Shift
                // -- Alt will select the node we clicked on and all of its children
                if(e.Button == MouseButtons.Left)
                {
                    // The modifiers are compared with ==, so Alt and Shift held together match
                    // neither branch, and the click falls through to base.
                    if(Control.ModifierKeys == Keys.Alt
                    || Control.ModifierKeys == Keys.Shift)
                    {
                        Point basePoint = e.Location;
                        PointF truePoint = new PointF(basePoint.X, basePoint.Y);
                        PointF transformedPoint = this.GetTransformedLocation(truePoint);
                        MDialogNode foundNode = this.FindElementAt(transformedPoint) as MDialogNode;
                    
                        if(foundNode != null)
                        {
                            if(Control.ModifierKeys == Keys.Alt)
                            {
                                List<MDialogNode> nodes = new List<MDialogNode>();
                                nodes.Add(foundNode);
                                // Alt selects the clicked node and its whole subtree. Shift raises
                                // OnShiftClickNode with the node's UUID and then lets the base
                                // handle the click as normal.
                                GetAllChildNodes(foundNode, nodes);

                                List<NodeGraph.Node> nodeCast = new List<Node>();
                                foreach(MDialogNode node in nodes)
                                {
                                    nodeCast.Add(node);
                                }

                                SelectNodes(nodeCast);
                            }
                            else if(Control.ModifierKeys == Keys.Shift)
                            {
                                // -- Raise shift node click event
                                MShiftClickNodeEventArgs shiftClickArgs = new MShiftClickNodeEventArgs();
                                shiftClickArgs.NodeUUID = foundNode.Properties.UUID;
                                this.raise_OnShiftClickNode(this, shiftClickArgs);

                                base.OnMouseDown(e);
                            }
                        }
                    }
                    else
                    {
                        base.OnMouseDown(e);
                    }
                }
                else
                {
                    base.OnMouseDown(e);
                }
            }
        }

        // -- Centers on the node at that location, unless we're in selection mode...
        protected override void OnDoubleClick(EventArgs e)
        {            
            // A double-click in pick mode uses the last mouse location, since EventArgs carries no
            // position.
            if(m_NodeFilterSelectionRequested)
            {
                UIElement foundElem;
                
                // -- transform mouse point to match node transformation                
                Point[] points = new Point[1] { m_LastMouseLocation };
                this.m_TransformInverseMatrix.TransformPoints(points);
                PointF transformedPoint = (PointF) points[0];

                // -- Find a node and check to see if it's the right type of found elem
                foundElem = this.FindElementAt(transformedPoint);

				if (foundElem != null
				&& foundElem.UIElementType == UIElementType.Node)
				{
					DoFilterNodeSelection(foundElem);
				}
            }
            else
            {
                base.OnDoubleClick(e);
            }
        }

		// -- Try to do the actual filtering of a selection
		protected void DoFilterNodeSelection(UIElement clickedElement)
		{
            // A rejected pick leaves pick mode active so the user can try another node. Only
            // ENSFR_ACCEPT ends it.
            Debug.Assert(this.m_NodeSelectionFilterDelegate != null, "No callback for selection filtering provided!");

            if (m_NodeSelectionFilterDelegate(clickedElement) == ENodeSelectionFilterReturn.ENSFR_ACCEPT)
            {
				m_NodeFilterSelectionRequested = false;
				m_NodeSelectionFilterDelegate = null;
				m_NodeSelectionEscapedDelegate = null;
				Cursor = System.Windows.Forms.Cursors.Arrow;
			}
		}

        // -- rendering
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            this.m_TooltipManager.Render(e.Graphics);
        }
        
        // -- Tries to find a Node or Connector at a given location
        protected override UIElement FindNodeOrConnectorAt(PointF location)
        {                       
            // Connectors are tested before a node body, so clicks on a connector inside a node's
            // box hit the connector. Among overlapping nodes, the first in m_Nodes wins.
            foreach (Node node in this.m_Nodes)
            {
                NodeConnector inputPotential = FindConnectorAt(node, node.Inputs, location);
                if (inputPotential != null)
                {
                    return inputPotential;
                }

                NodeConnector outputPotential = FindConnectorAt(node, node.Outputs, location);
                if (outputPotential != null)
                {
                    return outputPotential;
                }

                if (node.IsLocationInBounds(location))
                {
                    return node;
                }
            }
            return null;
        }
        /// <summary>
        /// Connectors with empty bounds are skipped. On collapsed nodes, the node's dummy input and
        /// output rectangles stand in for every connector of that type.
        /// </summary>
        protected NodeConnector FindConnectorAt(Node node, IEnumerable<NodeConnector> connectors, PointF location)
        {
            NodeConnector connector;

            foreach (NodeConnector curConnector in connectors)
            {
                connector = curConnector;
                RectangleF connectorBounds = connector.Bounds;
                if ( connectorBounds.IsEmpty == true )
                {
                    continue;
                }

                if (node.Collapsed)
                {
                    if (connector.ConnectorType == ConnectorType.Output)
                    {
                        if (connector.Node.DummyOutputBounds.Contains(location))
                        {
                            return connector;
                        }
                    }
                    else if (connector.Node.DummyInputBounds.Contains(location))
                    {
                        return connector;
                    }
                }
                else
                {
                    if (connectorBounds.Contains(location))
                    {
                        return connector;
                    }
                }
            }
            
            return null;
        }

		// -- Clipboard interaction handling
        // -- do different types of copy on different types of elements
        protected void CopySelectedNodes()
        {
            List<Node> selectionList = new List<Node>();

            // -- Nodes either come as a single node or multiple in the form of a node selection
            Node singleNode = this.FocusElement as Node;
            if (singleNode != null)
            {
                selectionList.Add(singleNode);
            }
            else
            {
                NodeSelection selectedNodes = this.FocusElement as NodeSelection;

                if (selectedNodes != null && selectedNodes.Nodes != null)
                {
                    foreach (Node node in selectedNodes.Nodes)
                    {
                        GlobalFunctions.IsSerializable(((MDialogNode)node).Properties);
                        selectionList.Add(node);
                    }
                }
            }

            if (selectionList.Count > 0)
            {
                GlobalFunctions.IsSerializable(selectionList);
                // -- Need to ensure that copy paste works properly in-app and on the desktop
                System.Windows.IDataObject data = new System.Windows.DataObject();
                data.SetData("NodeSelection", selectionList, false);
                Clipboard.SetDataObject(data, true);
            }
        }

        /// <summary>
        /// Pastes clones of clipboard nodes into the active dialog. Each clone gets a new UUID and
        /// ID, and links are remapped from old to new UUIDs. Nodes that cannot finish construction
        /// are deleted again. Requires a parent form that is an MMainDialogForm.
        /// </summary>
        protected void PasteSelectedNodes()
        {
            // Look for appropriate data in the IDataObject
            if (!m_ReadOnly)
            {
				IDataObject data = Clipboard.GetDataObject();
                if (data != null && data.GetDataPresent("NodeSelection"))
                {
                    object resultingObject = data.GetData("NodeSelection");

					if (resultingObject != null)
					{
						LockLayout();

                        // -- Get the parent form.                        
                        Form oldParentForm = this.FindParentForm();
                        
                        if (oldParentForm != null)
                        {
                            List<Node> nodeList = new List<Node>();
                            List<Node> clipboardList = resultingObject as List<Node>;

                            if (clipboardList != null)
                            {
                                // Sorting with DialogNodeSorter fixes the order in which clones
                                // are made. FixNodeConnections relies on the original and cloned
                                // lists staying index-aligned.
                                clipboardList.Sort(new DialogNodeSorter());
                                List<Node> oldSelectionList = new List<Node>();

                                foreach (Node clipboardNode in clipboardList)
                                {
                                    MDialogNode originalNode = clipboardNode as MDialogNode;
                                    if (originalNode != null)
                                    {
                                        // The original gets the active dialog before cloning, so
                                        // that whatever Clone copies refers to this dialog.
                                        originalNode.Properties.ParentDialog = ((MMainDialogForm) oldParentForm).ActiveDialog;
                                        MDialogNode resultingNode = (MDialogNode)originalNode.Clone();

                                        if (resultingNode.Properties != null)
                                        {
                                            // -- Since these maintain references, we need to scrub them, then AFTER the scrub
                                            // -- set them again.
                                            resultingNode.Properties.ParentDialog = null;

                                            // -- Set a new UUID for the pasted node
                                            resultingNode.Properties.RegenerateUUID();

                                            // -- This will also fix speaking nodes, which have a single settings
                                            // -- structure between themselves and their responder nodes
                                            resultingNode.Properties.ParentDialog = ((MMainDialogForm) oldParentForm).ActiveDialog;
                                            resultingNode.Properties.RegenerateID();

                                            // The clone drops the original's Tag and is hooked to
                                            // this graph the same way AddNode does it.
                                            resultingNode.Tag = null;

                                            resultingNode.ParentGraph = this;
                                            resultingNode.BoundsChanged += new EventHandler<AcceptNodeEventArgs>(this.OnNodeBoundsChanged);
                                        }

                                        if (resultingNode.Properties != null)
                                        {
                                            resultingNode.Properties.ParentDialog = ((MMainDialogForm) oldParentForm).ActiveDialog;
                                        }
                                        resultingNode.OnPasted();
                                        oldSelectionList.Add(originalNode);
                                        nodeList.Add(resultingNode);
                                    }
                                }

                                // Connections are rebuilt before the clones are added. The
                                // returned map from old UUID to new UUID is then fed to
                                // PostSerializing.
                                Dictionary<string, string> transform = FixNodeConnections(oldSelectionList, nodeList);

                                foreach (MDialogNode pastedNode in nodeList)
                                {
                                    AddNode(pastedNode);
                                }

                                RelayoutNodes(nodeList);

                                if (nodeList.Count > 0)
                                {
                                    List<MDialogNode> unfinishedNodes = new List<MDialogNode>();
                                    foreach (MDialogNode pastedNode in nodeList)
                                    {
                                        pastedNode.PostSerializing(transform);
                                        if (pastedNode.FullyConstructed == false)
                                        {
                                            unfinishedNodes.Add(pastedNode);
                                        }
                                    }

                                    // Removed through RequestDelete, so listeners get
                                    // OnNodesRemoved for nodes that were briefly added.
                                    foreach (MDialogNode unfinishedNode in unfinishedNodes)
                                    {
                                        nodeList.Remove(unfinishedNode);
                                        RequestDelete(unfinishedNode);
                                    }

                                    // Focus is cleared first so the new selection replaces, rather
                                    // than extends, whatever was focused.
                                    FocusElement = null;

                                    // -- Inform the editor host that nodes were just pasted in
                                    SelectNodes(nodeList);
                                    this.raise_OnNodesPasted(this, new AcceptNodeEventArgs(nodeList));
                                }

                                // The deserialized clipboard copies are disposed once cloned. Each
                                // paste reads a fresh copy from the clipboard.
                                foreach (MDialogNode tempNode in clipboardList)
                                {
                                    if (tempNode != null)
                                    {
                                        tempNode.Dispose();
                                    }
                                }

                                clipboardList.Clear();
                            }
						}

                        UnlockLayout();
                        Refresh();
                    }
                }
            }
        }


        // -- Given a list of nodes, I determine where all their parent and child nodes are and
        // -- make appropriate connections for the new pasted nodes...in the XML, this depends
        // -- on the pasted content of the dialog...ie, if it copies too much content, this distorts
        //    the dialog, but if it doesn't copy enough, we lose nodes...
		protected Dictionary<string, string> FixNodeConnections(List<Node> originalNodes, List<Node> nodeList)
        {
            // -- errorcheck
            Form oldParentForm = this.FindParentForm();

            Dictionary<string, string> result = new Dictionary<string, string>();

            if (oldParentForm != null)
            {
                IDialog currentDialog = ((MMainDialogForm)oldParentForm).ActiveDialog;

                int len = originalNodes.Count;
                Debug.Assert(originalNodes.Count == nodeList.Count, "Mismatched node lists!");
                
                {
                    // -- construct a mapping between the original nodes and the pasted nodes
                    for (int i = 0; i < len; ++i)
                    {
                        MDialogNode node = (MDialogNode)originalNodes[i];
                        MDialogNode newNode = (MDialogNode)nodeList[i];

                        result[node.Properties.UUID] = newNode.Properties.UUID;
                    }

                    // -- now fix the parent/child connections...
                    for (int i = 0; i < len; ++i)
                    {
                        MDialogNode originalNode = (MDialogNode)originalNodes[i];
                        MDialogNode newNode = (MDialogNode)nodeList[i];

                        // -- reset connections
                        List<NodeConnection> connectionList = new List<NodeConnection>();
                        // Cloned links and child UUIDs are cleared first, so each link is created
                        // exactly once, by the Connect calls below.
                        newNode.DisconnectChildNodes();
                        newNode.DisconnectParentNodes();

                        List<string> children = new List<string>();
                        newNode.Properties.GetChildren(children);
                        foreach (string temp in children)
                        {
                            newNode.Properties.RemoveChild(temp);
                        }

                        // -- do parent connections
                        originalNode.GetParentConnections(connectionList);
                        foreach (NodeConnection connection in connectionList)
                        {
                            // -- find parent node on the other side of the connection
                            MDialogNode toFromNode;
                            if (connection.From.Node == originalNode)
                            {
                                toFromNode = (MDialogNode)connection.To.Node;
                            }
                            else
                            {
                                toFromNode = (MDialogNode)connection.From.Node;
                            }

                            // -- translate parent to UUID in new structure and connect it to
                            // -- this node
                            MDialogNode transformNode = null;
                            // A parent inside the pasted set maps through the UUID table to its
                            // new copy. Otherwise the existing node is looked up in the active
                            // dialog.
                            if (result.ContainsKey(toFromNode.Properties.UUID))
                            {
                                foreach (MDialogNode tempNode in nodeList)
                                {
                                    string targetUUID = result[toFromNode.Properties.UUID];
                                    if (tempNode.Properties.UUID.Equals(targetUUID))
                                    {
                                        transformNode = tempNode;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                transformNode = currentDialog.GetNodeByUUID(toFromNode.Properties.UUID);
                            }

                            if (transformNode != null)
                            {
                                this.Connect(transformNode.GetOutput(0), newNode.GetInput(0));
                            }
                        }

                        // -- now do child connections
                        connectionList.Clear();
                        originalNode.GetChildConnections(connectionList);
                        foreach (NodeConnection connection in connectionList)
                        {
                            MDialogNode fromToNode;
                            if (connection.From.Node == originalNode)
                            {
                                fromToNode = (MDialogNode)connection.To.Node;
                            }
                            else
                            {
                                fromToNode = (MDialogNode)connection.From.Node;
                            }

                            // -- translate child to UUID in new structure and connect it to
                            // -- this node
                            MDialogNode transformNode = null;
                            if (result.ContainsKey(fromToNode.Properties.UUID))
                            {
								{
									foreach (MDialogNode tempNode in nodeList)
									{
										string targetUUID = result[fromToNode.Properties.UUID];
										if (tempNode.Properties.UUID.Equals(targetUUID))
										{
											transformNode = tempNode;
											break;
										}
									}
								}
                            }
                            else
                            {
                                transformNode = currentDialog.GetNodeByUUID(fromToNode.Properties.UUID);
                            }

                            if (transformNode != null)
                            {
                                this.Connect(newNode.GetOutput(0), transformNode.GetInput(0));
                            }
                        }
                    }
                }                
            }

            return result;
        }

        /// <summary>
        /// Nodes are marked as deleting before the events fire, so handlers can recognise them. If
        /// OnNodesRemoving sets Cancel, nothing is removed and the marks are cleared again.
        /// OnNodesRemoved fires before the actual removal.
        /// </summary>
        protected void RemoveSelectedNodes()
        {
            if(!m_ReadOnly)
            {                
                MDialogNode node = FocusElement as MDialogNode;

                List<Node> removeList = new List<Node>();

                if(node != null)
                {
                    node.MarkDeleting();
                    removeList.Add(node);
                }
                else
                {
                    NodeSelection selectedNodes = FocusElement as NodeSelection;
                    if (selectedNodes != null && selectedNodes.Nodes != null)
                    {
                        foreach(Node curNode in selectedNodes.Nodes)
                        {
                            node = (MDialogNode)curNode;
                            node.MarkDeleting();
                            removeList.Add(node);
                        }
                    }
                }

                NodeGraph.AcceptNodeEventArgs e = new AcceptNodeEventArgs(removeList);

                this.raise_OnNodesRemoving(this, e);
                if ( e.Cancel == false )
                {
                    this.raise_OnNodesRemoved(this, e);
                }

                if ( e.Cancel == false )
                {
                    // Nodes are removed from the graph before disposal, so no disposed node
                    // remains in m_Nodes.
                    this.RemoveNodes(removeList);

                    // -- Delete all nodes removed
                    foreach ( MDialogNode deleteNode in removeList )
                    {
                        if ( deleteNode != null )
                        {
                            deleteNode.Dispose();
                        }
                    }

                    if (removeList.Count > 0)
                    {
                        // -- Force update, for nodes removed contents
                        Invalidate();
                    }
                }
                else
                {
                    // -- If we're not removing this node, then unmark it as due for deletion
                    foreach ( MDialogNode tempNode in removeList )
                    {
                        tempNode.UnmarkDeleting();
                    }
                }
            }
        }
			
        /// <summary>
        /// Copies first so the removed nodes are already on the clipboard. A cancelled removal
        /// still leaves the copy in place.
        /// </summary>
        protected void CutSelectedNodes()
        {
            if(!m_ReadOnly)
            {
                CopySelectedNodes();
                RemoveSelectedNodes();
            }
        }

        // -- centers on the appropriate node
        protected void DoCenterOnNode(Node selectedNode)
        {
            // Center the presently selected node in the graphic
            PointF worldPos = selectedNode.Location;

            // Determine the distance from the node to the center of the screen.
            float dx = ((float) this.ClientSize.Width * 0.5f) - worldPos.X;
            dx -= (selectedNode.Bounds.Width * 0.5f);

            float dy = ((float) this.ClientSize.Height * 0.5f) - worldPos.Y;
            dy -= (selectedNode.Bounds.Height * 0.5f);

            this.SetTranslation(dx, dy);
            this.SetScale(1.0f);
            Refresh();
        }

		// -- we override setflag to handle recursing the connected nodes
		protected override void SetFlag(UIElement element, RenderFlag flag, bool value)
		{
			MDialogNode curNode = element as MDialogNode;

			// -- Used for state checking our connections.
			RenderFlag oldFlags = 0;
			if ( curNode != null )
			{
				oldFlags = curNode.RenderFlag;
			}

			base.SetFlag(element, flag, value);

			// -- We only want to do the Connection updating on transitions between
			// -- Turning a flag on or off.
			if ( curNode != null )
			{
				// -- Look for an increase in the flag state.
				if ( ( RenderFlag.Highlighted & flag ) != 0
					&& value == true)
				{
					List<NodeConnection> nodeConnections = new List<NodeConnection>();
					curNode.GetChildConnections(nodeConnections);
					foreach ( NodeConnection nodeConnection in nodeConnections )
					{
						nodeConnection.RenderFlag |= RenderFlag.Highlighted;
					}
				}
				// -- Look for a decrease in the flag state
				else if ( ( RenderFlag.Highlighted & oldFlags ) != 0
					&& value == false)
				{
					List<NodeConnection> nodeConnections = new List<NodeConnection>();
					curNode.GetChildConnections(nodeConnections);
					foreach ( NodeConnection nodeConnection in nodeConnections )
					{
						nodeConnection.RenderFlag &= ~RenderFlag.Highlighted;
					}
				}
			}
		}

        /// <summary>
        /// Collects descendants depth-first into kids. The Contains check skips nodes already
        /// gathered, which stops cycles and shared children from repeating. Recursion depth equals
        /// the longest chain.
        /// </summary>
        protected void GetAllChildNodes(MDialogNode node, List<MDialogNode> kids)
        {
            List<MDialogNode> children = new List<MDialogNode>();
            node.GetChildNodes(children);

            foreach (MDialogNode tempNode in children)
            {
                if(!kids.Contains(tempNode))
                {
                    kids.Add(tempNode);
                    GetAllChildNodes(tempNode, kids);
                }
            }
        }

        // -- simple helpers
        protected class CustomHScroll : HScrollBar
        {
            public CustomHScroll()
            {
                try
                {
                    // Don't allow the control to receive focus.
                    SetStyle(ControlStyles.Selectable, false);
                }
                catch
                {
                    this.Dispose();
                    throw;
                }
			}
		}

        protected class CustomVScroll : VScrollBar
        {
            public CustomVScroll()
            {
                try
                {
                    // Don't allow the control to receive focus.
                    SetStyle(ControlStyles.Selectable, false);
                }                
                catch
                {
                    this.Dispose();
                    throw;
                }
			}
		}

        /// <summary>
        /// Copies the delegate to a local first, so a handler unsubscribing during the call cannot
        /// null it between the check and the invoke.
        /// </summary>
        protected void raise_OnNodesPasted(object sender, AcceptNodeEventArgs e) 
        {
            EventHandler<AcceptNodeEventArgs> handler = this.OnNodesPasted;

            if (handler != null) handler(sender, e);
        }

        protected void raise_OnNodesRemoving(object sender, AcceptNodeEventArgs e) 
        {
            EventHandler<AcceptNodeEventArgs> handler = this.OnNodesRemoving;

            if (handler != null) handler(sender, e);
        }

        protected void raise_OnNodesRemoved(object sender, AcceptNodeEventArgs e) 
        {
            EventHandler<AcceptNodeEventArgs> handler = this.OnNodesRemoved;

            if (handler != null) handler(sender, e);
        }

		protected void raise_OnShiftClickNode(object sender, MShiftClickNodeEventArgs e) 
		{
			EventHandler<MShiftClickNodeEventArgs> handler = this.OnShiftClickNode;

			if (handler != null) handler(sender, e);
		}
    }
}
