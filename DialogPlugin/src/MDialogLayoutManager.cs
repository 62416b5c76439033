using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Runtime.InteropServices;

using NodeGraph;

namespace AlreRio
{
	public partial class MDialogLayoutManager
	{
		public MDialogLayoutManager(MDialogNodeGraph graph)
		{
			m_Graph = graph;

			if (graph != null)
			{
				graph.NodeRemoved += new System.EventHandler<NodeGraph.AcceptNodeEventArgs>
					(this.OnDialogGraphNodeRemoved);
				graph.NodeAdded += new System.EventHandler<NodeGraph.AcceptNodeEventArgs>(this.OnDialogGraphNodeAdded);
				graph.DragElementMoved += new System.EventHandler<NodeGraph.DragElementMovedEventArgs>(this.OnDialogGraphElementMoved);
				graph.DragCompleted += new System.EventHandler(this.OnDialogGraphDragCompleted);
			}

			m_CellSizeW = 320;
			// The cell height leaves room for three borders, a 150 unit body and two 12 unit
			// margins.
			m_CellSizeH = (float)(MNodeUIConstants.NODE_BORDER * 3 + 150 + 2 * 12);
		}

		/// <summary>
		/// Performs automatic layout for the specified nodes (current node selection). Existing nodes 
		/// are repositioned and new nodes are positioned several units under the existing nodes.
		/// </summary>
		/// <param name="nodes">the node list that contains the selected nodes</param>
		public void PerformNodeLayout(List<NodeGraph.Node> nodes)
		{
			m_CheckedForShifting.Clear();
			m_ShiftedUnderlyingNodesThisTree.Clear();

            // When every graph node is selected, whole trees are rebuilt from their roots in Y
            // order. No snapping or overlap check follows on this path.
            if (nodes.Count == m_Graph.Nodes.Count)
            {
                List<MDialogNode> startNodes = new List<MDialogNode>();
                foreach (MDialogNode lNode in nodes)
                {
                    m_RemovedNodes.Add(lNode);
                    lNode.Tag = null;
                    if (lNode.FirstParent == null)
                    {
                        startNodes.Add(lNode);
                    }
                }

                Comparison<MDialogNode> c = new Comparison<MDialogNode>(YPositionComparator);
                startNodes.Sort(c);

                foreach (MDialogNode startNode in startNodes)
                {
                    AddNodeAndChildNodes(startNode);
                }
            }
            else
            {
                List<MDialogNode> startNodes = new List<MDialogNode>();
                foreach (MDialogNode node in nodes)
                {
                    m_RemovedNodes.Add(node);
                    node.Tag = null;
                    if (node.FirstParent == null)
                    {
                        startNodes.Add(node);
                    }
                }

                if (startNodes.Count > 0)
                {
                    Comparison<MDialogNode> c = new Comparison<MDialogNode>(YPositionComparator);
                    startNodes.Sort(c);

                    foreach (MDialogNode lNode in startNodes)
                    {
                        AddNodeAndChildNodes(lNode);
                    }
                }
                else
                {
                    foreach (NodeGraph.Node lNode in nodes)
                    {
                        m_RemovedNodes.Add(lNode);
                        lNode.Tag = null;
                    }

                    // Each node leaves the removed set just before it is added, so AddNode sees
                    // only the nodes placed so far as existing.
                    foreach (NodeGraph.Node lNode in nodes)
                    {
                        m_RemovedNodes.Remove(lNode);
                        AddNode(lNode);
                    }
                }

                foreach (MDialogNode lNode in nodes)
                {
                    SnapToGrid(lNode);
                }

                CheckCoveredNodes(nodes);
            }
        }

		/// <summary>
		/// Refreshes the layout for the specified nodes.
		/// </summary>
		/// <param name="baseNodes">the nodes to refresh</param>
		public void RefreshNodes(List<NodeGraph.Node> baseNodes)
		{
			m_OriginalLocations.Clear();
			m_CheckedForShifting.Clear();
			m_ShiftedUnderlyingNodesThisTree.Clear();

			if (baseNodes.Count > 0)
			{
				float loweststNodeY = 0;
				float farestNodeX = 0;
				bool firstNode = true;

				foreach (NodeGraph.Node node in baseNodes)
				{
					m_OriginalLocations.Add(((MDialogNode)node).Properties.UUID, node.Location);
					SnapToGrid((MDialogNode)node);

					// The first node seeds both minimums, so negative coordinates are handled.
					// Despite their names, loweststNodeY and farestNodeX hold the smallest Y and
					// smallest X of the refreshed nodes.
					if (firstNode || node.Location.Y < loweststNodeY)
					{
						loweststNodeY = node.Location.Y;
					}
					if (firstNode || node.Location.X < farestNodeX)
					{
						farestNodeX = node.Location.X;
					}
					firstNode = false;
				}

				float topestNodeY = 0;
				bool firstUnshiftedNode = true;
				foreach (MDialogNode node in m_Graph.Nodes)
				{
					if (!baseNodes.Contains(node))
					{
						if (firstUnshiftedNode)
						{
							topestNodeY = node.Location.Y;
							firstUnshiftedNode = false;
						}
						if (node.Location.Y > topestNodeY)
						{
							topestNodeY = node.Location.Y;
						}
					}
				}

				int nbrCells = 0;
				// With no unselected nodes, topestNodeY stays 0 and the refreshed nodes are not
				// moved down. A real maximum Y of exactly 0 is treated the same way.
				if (topestNodeY != 0)
				{
					// This moves the block so its top lands one cell below the lowest other node.
					// Example with H = 200: other nodes up to Y = 400 and refreshed top at Y = 0
					// give (400 - 0) / 200 + 1 = 3 cells.
					nbrCells = (int)((topestNodeY - loweststNodeY) / m_CellSizeH) + 1;
				}

				int nodeBorder = MNodeUIConstants.NODE_BORDER;
				double shiftWidth = farestNodeX - nodeBorder;
				// Integer truncation moves the block left by whole columns only, bringing its
				// leftmost node toward the first column. Nodes already in the first column, or to
				// its left, give 0 or a negative count.
				int nbrColumns = (int)(shiftWidth / m_CellSizeW);

				foreach (MDialogNode node in baseNodes)
				{
					ShiftNode(node, Direction.DOWN, nbrCells);
					ShiftNode(node, Direction.LEFT, nbrColumns);
				}
			}

			foreach (MDialogNode node in baseNodes)
			{
				// Refreshed nodes are tagged again after shifting so the overlap check treats them
				// as placed.
				node.Tag = node.Properties.UUID;
			}

			CheckCoveredNodes(baseNodes);

			// Original locations only matter while this refresh resolves overlaps, so they are
			// cleared again at the end.
			m_OriginalLocations.Clear();
		}

		/// <summary>
		/// Locks the layout so that the layout is not performed automatically in the sence that any node
		/// is added or removed.
		/// </summary>
		public void LockLayout()
		{
			// This is a counter, so nested Lock and Unlock calls must pair up. Automatic layout on
			// add runs only while the count is 0.
			m_LayoutLocked += 1;
		}

		/// <summary>
		/// Unlocks the layout.
		/// </summary>
		public void UnlockLayout()
		{
			m_LayoutLocked -= 1;
		}
		
		/// <summary>
		/// Clears the caches and lists in the layout management.
		/// </summary>
		public void Clear()
		{
			m_DraggedNodes.Clear();
			m_RemovedNodes.Clear();
			m_ShiftedNodes.Clear();
			m_CheckedForShifting.Clear();
			m_ShiftedUnderlyingNodesThisTree.Clear();
			m_OriginalLocations.Clear();
		}

		#region Graph events

		/// <summary>
		/// Responds to the node removed event.
		/// </summary>
		/// <param name="sender">The sender of the action command.</param>
		/// <param name="e">The data for the action.</param>
		protected void OnDialogGraphNodeRemoved(object sender, NodeGraph.AcceptNodeEventArgs e)
		{
			List<MDialogNode> removedNodes = new List<MDialogNode>();
			foreach (NodeGraph.Node node in e.Nodes)
			{
				removedNodes.Add((MDialogNode)node);
			}
			RemoveNodes(removedNodes);
		}
		
		/// <summary>
		/// Responds to the node added event.
		/// </summary>
		/// <param name="sender">The sender of the action command.</param>
		/// <param name="e">The data for the action.</param>
		protected void OnDialogGraphNodeAdded(object sender, NodeGraph.AcceptNodeEventArgs e)
		{
			if (m_LayoutLocked == 0)
			{
				// The graph's own layout lock is held during AddNodes so its layout does not react
				// to the moves made here.
				m_Graph.LockLayout();
				
				List<NodeGraph.Node> nodes = new List<NodeGraph.Node>(e.Nodes);
				
				AddNodes(nodes);
				
				m_Graph.UnlockLayout(); 
				m_Graph.Refresh();
			}
		}
		
		/// <summary>
		/// Adds the specified nodes to the graph.
		/// </summary>
		/// <param name="nodes">The node list to add.</param>
		protected void AddNodes(List<NodeGraph.Node> nodes)
		{
			foreach (MDialogNode lNode in nodes)
			{
				if (lNode != null)
				{
					AddNode(lNode);
				}
			}
		}

        protected void AddNodeAndChildNodes(MDialogNode startNode)
        {
            AddNode(startNode);

            List<MDialogNode> children = new List<MDialogNode>();
            startNode.GetChildNodes(children);

            Comparison<MDialogNode> c = new Comparison<MDialogNode>(YPositionComparator);
            children.Sort(c);

            foreach (MDialogNode child in children)
            {
                AddNodeAndChildNodes(child);
            }
        }

		#endregion

		#region Layout

		/// <summary>
		/// Gets the graphs bottom bound by the outmost node.
		/// </summary>
		/// <param name="nodes">The node list to use for size calculation.</param>
		/// <returns>The bottom bound of the graph.</returns>
		protected float GetBottomBound(List<NodeGraph.Node> nodes)
		{
			if (nodes.Count > 0)
			{
				// Despite its name, firstNode is false until a Y has been taken. Only nodes that
				// are not removed and whose tag equals their UUID count. With no such nodes the
				// result is 0.
				bool firstNode = false;
				float bottomY = 0;

				foreach (MDialogNode lNode in nodes)
				{
					if (!m_RemovedNodes.Contains(lNode))
					{
						if (lNode.Tag != null && lNode.Tag.Equals(lNode.Properties.UUID))
						{
							if (!firstNode || lNode.Location.Y > bottomY)
							{
								bottomY = lNode.Location.Y;
								firstNode = true;
							}
						}
					}
				}
				
				return bottomY;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Gets the graphs bottom bound.
		/// </summary>
		/// <param name="node">Starting node.</param>
		/// <param name="checkedNodes">Already checked nodes.</param>
		/// <returns>The bottom bound of the graph starting from the specified node.</returns>
		protected float GetBottomBound(MDialogNode node, List<MDialogNode> checkedNodes)
		{
			// The visited list guards against nodes reachable from more than one parent, and
			// against cycles, during the recursive descent.
			checkedNodes.Add(node);

			float bottomY = node.Location.Y;

			List<MDialogNode> childNodes = new List<MDialogNode>();
			node.GetChildNodes(childNodes);

			foreach (MDialogNode childNode in childNodes)
			{
				if (!checkedNodes.Contains(childNode))
				{
					float y = GetBottomBound(childNode, checkedNodes);
					if (y > bottomY)
					{
						bottomY = y;
					}
				}
			}

			return bottomY;
		}

		/// <summary>
		/// Gets the bottom bound of the graph starting from the specified node.
		/// </summary>
		/// <param name="node">Starting node</param>
		/// <returns>The bottom bound of the graph</returns>
		protected float GetBottomBound(MDialogNode node)
		{
			List<MDialogNode> checkedNodes = new List<MDialogNode>();
			return GetBottomBound(node, checkedNodes);
		}

		/// <summary>
		/// Checks if the specified node is the first child on the specified siblings list.
		/// </summary>
		/// <param name="node">The node to check</param>
		/// <param name="siblings">Sibling list for the node (only for one parent nodes)</param>
		/// <returns>True if the node is the first child</returns>
		[return : MarshalAs(UnmanagedType.I1)]
		protected bool FirstChild(MDialogNode node, List<MDialogNode> siblings)
		{
			if (siblings.Count == 0)
			{
				return true;
			}

			List<MDialogNode> nodeParents = new List<MDialogNode>();
			node.GetParentNodes(nodeParents);

			//if node has one parent
			if (nodeParents.Count == 1)
			{
				bool foundParent = false;
				foreach (MDialogNode sibling in siblings)
				{
					// This only checks whether some sibling lies at the same Y as the parent. If
					// none does, the node counts as first.
					if (node.FirstParent.Location.Y.Equals(sibling.Location.Y))
					{
						foundParent = true;
						break;
					}
				}

				if (!foundParent)
				{
					return true;
				}
			}

			// For a placed node, it is first when no sibling lies above it. For an unplaced node,
			// it is first when no sibling has been placed yet.
			if (node.Tag != null && node.Tag.Equals(node.Properties.UUID))
			{
				foreach (MDialogNode sibling in siblings)
				{
					if (sibling.Location.Y < node.Location.Y)
					{
						return false;
					}
				}
				return true;
			}
			else
			{
				foreach (MDialogNode sibling in siblings)
				{
					if (sibling.Tag != null && sibling.Tag.Equals(sibling.Properties.UUID))
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Snaps the node x and y coordinate to the layout grid.
		/// </summary>
		/// <param name="node">The node to move</param>
		protected void SnapToGrid(MDialogNode node)
		{
			// The tag is set to the UUID before anything else. The other methods use a tag equal
			// to the UUID to mark a node as laid out; untagged nodes are ignored in overlap checks
			// and bottom-bound scans.
			node.Tag = node.Properties.UUID;

			// get location
			float x = node.Location.X;

			// remove node visible border
			x -= MNodeUIConstants.NODE_BORDER;

			// snap to horizontal center
			float m = Math.Abs(x % this.m_CellSizeW);
			if (x < 0)
			{
				m = this.m_CellSizeW - m;
			}
			// Example: x = 100 gives m = 100, which is below 160, so the node moves left by 100. x
			// = 200 gives m = 200, so it moves right by 120, to 320.
			if (m < this.m_CellSizeW * 0.5)
			{
				ShiftNode(node, -m, 0);
			}
			else
			{
				ShiftNode(node, this.m_CellSizeW - m, 0);
			}

			// get location
			float y = node.Location.Y;

			// remove node visible border
			y -= MNodeUIConstants.NODE_BORDER;
			
			// snap to vertical center
			m = Math.Abs(y % this.m_CellSizeH);
			if (y < 0)
			{
				m = this.m_CellSizeH - m;
			}
			if (m < this.m_CellSizeH * 0.5)
			{
				ShiftNode(node, 0, -m);
			}
			else
			{
				ShiftNode(node, 0, this.m_CellSizeH - Math.Abs(m));
			}
		}

		/// <summary>
		/// Checks if there are any covered nodes and solves them.
		/// </summary>
		/// <param name="nodes">Node list to check.</param>
		protected void CheckCoveredNodes(List<NodeGraph.Node> nodes)
		{
			CheckCoveredNodes(nodes, true);
		}

		/// <summary>
		/// Checks if there are any covered nodes and solves them.
		/// </summary>
		/// <param name="nodes">Node list to check.</param>
		/// <param name="showErrorMessage">If the error message should be shown when errors found or not</param>
		protected void CheckCoveredNodes(List<NodeGraph.Node> nodes, [MarshalAs(UnmanagedType.I1)] bool showErrorMessage)
		{
			int tryCount = 0;
			StringBuilder errorNodes = new StringBuilder();

			if (showErrorMessage)
			{
				errorNodes.AppendLine("Following nodes are on top of each other: " );
				errorNodes.AppendLine();
			}
			bool covered;
			do
			{
				// There are at most 5 passes. Passes 1 to 4 solve overlaps; if overlaps remain on
				// pass 5, they are only collected for the message. In this overload each pair is
				// met twice, once per order.
				tryCount++;
				covered = false;
				foreach (MDialogNode node1 in nodes)
				{
					if (!m_RemovedNodes.Contains(node1))
					{
						if (node1.Tag != null && node1.Tag.Equals(node1.Properties.UUID))
						{
							foreach (MDialogNode node2 in m_Graph.Nodes)
							{
								if (node1.Location.Equals(node2.Location) && node1 != node2 && !m_RemovedNodes.Contains(node2))
								{
									if (node2.Tag != null && node2.Tag.Equals(node2.Properties.UUID))
									{
										covered = true;

										if (tryCount < 5)
										{
											SolveCoveredNodes(node1, node2);
										}
										else if (showErrorMessage)
										{
											StringBuilder pair1_ = new StringBuilder();
											pair1_.Append(node1.Properties.UUID);
											pair1_.Append(" and ");
											pair1_.Append(node2.Properties.UUID);
											
											StringBuilder pair2_ = new StringBuilder();
											pair2_.Append(node2.Properties.UUID);
											pair2_.Append(" and ");
											pair2_.Append(node1.Properties.UUID);

											string pair1 = pair1_.ToString();

											// Both orders of a pair are checked so a pair appears
											// only once in the message.
											if (!errorNodes.ToString().Contains(pair1) && !errorNodes.ToString().Contains(pair2_.ToString()))
											{
												errorNodes.AppendLine(pair1);
											}
										}
									}
								}
							}
						}
					}
				}
			} while (covered && tryCount < 5);

			if (showErrorMessage && tryCount == 5 && covered)
			{
				errorNodes.AppendLine();
				errorNodes.Append("and couldn't be solved automatically.");
				using (MSelectableMessageBox messageBox = new MSelectableMessageBox(errorNodes.ToString(), "Error"))
				{
					messageBox.ShowDialog();
				}
			}
		}

		/// <summary>
		/// Checks if there are any covered nodes and solves them.
		/// </summary>
		protected void CheckCoveredNodes()
		{	
			List<NodeGraph.Node> nodes = m_Graph.Nodes;
			int nodeCount = nodes.Count;
			int tryCount = 0;
			StringBuilder errorNodes = new StringBuilder();

			errorNodes.AppendLine("Following nodes are on top of each other: " );
			errorNodes.AppendLine();

			bool covered;
			do
			{
				tryCount++;
				covered = false;
				for (int i = 0; i < nodeCount; i++)
				{
					MDialogNode node1 = (MDialogNode)nodes[i];
					if (!m_RemovedNodes.Contains(node1))
					{
						if (node1.Tag != null && node1.Tag.Equals(node1.Properties.UUID))
						{
							// Starting at j = i + 1 visits each unordered pair once. Unlike the
							// list overload, this one always shows the message.
							for (int j = i + 1; j < nodeCount; j++)
							{
								MDialogNode node2 = (MDialogNode)nodes[j];
								if (node1.Location.Equals(node2.Location) && !(m_RemovedNodes.Contains(node2)))
								{
									if (node2.Tag != null && node2.Tag.Equals(node2.Properties.UUID))
									{
										covered = true;

										if (tryCount < 5)
										{
											SolveCoveredNodes(node1, node2);
										}
										else
										{
											StringBuilder pair1_ = new StringBuilder();
											pair1_.Append(node1.Properties.UUID);
											pair1_.Append(" and ");
											pair1_.Append(node2.Properties.UUID);
											
											StringBuilder pair2_ = new StringBuilder();
											pair2_.Append(node2.Properties.UUID);
											pair2_.Append(" and ");
											pair2_.Append(node1.Properties.UUID);

											string pair1 = pair1_.ToString();

											if (!errorNodes.ToString().Contains(pair1) && !errorNodes.ToString().Contains(pair2_.ToString()))
											{
												errorNodes.AppendLine(pair1);
											}
										}
									}
								}
							}
						}
					}
				}
			} while (covered && tryCount < 5);

			if (tryCount == 5 && covered)
			{
				errorNodes.AppendLine();
				errorNodes.Append("and couldn't be solved automatically.");
                using (MSelectableMessageBox messageBox = new MSelectableMessageBox(errorNodes.ToString(), "Error"))
				{
					messageBox.ShowDialog();
				}
			}
		}

		/// <summary>
		/// Solves the covered nodes.
		/// </summary>
		/// <param name="node1">First node</param>
		/// <param name="node2">Second node</param>
		protected void SolveCoveredNodes(NodeGraph.Node node1, NodeGraph.Node node2)
		{
			// Clearing the three sets here means each overlapping pair is solved from a fresh
			// state: a node moved while solving one pair may be moved again for the next pair.
			m_CheckedForShifting.Clear();
			m_ShiftedUnderlyingNodesThisTree.Clear();
            m_ShiftedNodes.Clear();

            // The strategies are tried in fixed order and the first that reports success wins.
            // Dragged nodes come first so the dragged node keeps its place and others move away
            // from it. Separate trees are the fallback when no shared ancestry is found.
            bool solved = CheckAndSolveDraggedNodes((MDialogNode)node1, (MDialogNode)node2);
            if (!solved)
            {
                solved = CheckAndSolveNodeOnParent((MDialogNode)node1, (MDialogNode)node2);
                if (!solved)
                {
                    solved = CheckAndSolveMultipleCommonParent((MDialogNode)node1, (MDialogNode)node2);
                    if (!solved)
                    {
                        solved = CheckAndSolveCommonParent((MDialogNode)node1, (MDialogNode)node2);
                        if (!solved)
                        {
                            CheckAndSolveDifferentTree((MDialogNode)node1, (MDialogNode)node2);
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Shifts nodes that overlap when one of the nodes is the dragged node
        /// </summary>
        /// <param name="node1">dialog node 1</param>
        /// <param name="node2">dialog node 2</param>
        /// <returns>true if one of nodes is the dragged node</returns>
        [return : MarshalAs(UnmanagedType.I1)]
        protected bool CheckAndSolveDraggedNodes(MDialogNode node1, MDialogNode node2)
        {
            if (m_DraggedNodes.Contains(node1))
            {
                if (!SameTree(node1, node2))
                {
                    CheckAndSolveDifferentTree(node1, node2);
                }
                else
                {
                    ShiftUnderlyingNodes(node1, Direction.DOWN);
                }
                return true;
            }
            else if (m_DraggedNodes.Contains(node2))
            {
                if (!SameTree(node1, node2))
                {
                    CheckAndSolveDifferentTree(node1, node2);
                }
                else
                {
                    ShiftUnderlyingNodes(node2, Direction.DOWN);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shifts nodes that overlap when one of the overlapping nodes is a parent nodes of the other node.
        /// </summary>
        /// <param name="node1">dialog node 1</param>
        /// <param name="node2">dialog node 2</param>
        /// <returns>true if a parent is found</returns>
        [return : MarshalAs(UnmanagedType.I1)]
        protected bool CheckAndSolveNodeOnParent(MDialogNode node1, MDialogNode node2)
        {
            List<MDialogNode> node2_parents = new List<MDialogNode>();
            node2.GetParentNodes(node2_parents);

            if (node2_parents.Contains(node1))
            {
                // On a direct parent and child overlap, the children of both nodes are moved right
                // one column. The nodes themselves stay where they are.
                ShiftChildren(node1, null, Direction.RIGHT);
                ShiftChildren(node2, null, Direction.RIGHT);
                return true;
            }

            List<MDialogNode> node1_parents = new List<MDialogNode>();
            node1.GetParentNodes(node1_parents);
            if (node1_parents.Contains(node2))
            {
                ShiftChildren(node2, null, Direction.RIGHT);
                ShiftChildren(node1, null, Direction.RIGHT);
                return true;
            }

            HashSet<MDialogNode> node2_parent_set = new HashSet<MDialogNode>();
            GetAllParentNodes(node2, node2_parent_set);

            // For an indirect ancestor, only the descendant node moves right one column.
            if (node2_parent_set.Contains(node1))
            {
                ShiftNode(node2, Direction.RIGHT, 1);
                return true;
            }

            HashSet<MDialogNode> node1_parent_set = new HashSet<MDialogNode>();
            GetAllParentNodes(node1, node1_parent_set);

            if (node1_parent_set.Contains(node2))
            {
                ShiftNode(node1, Direction.RIGHT, 1);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Shifts nodes that overlap when the nodes have both a parent node in the same tree and the only thing
        /// that seperates them is the parent node. If the parent node were removed then the positions of the
        /// nodes would be identical.
        /// </summary>
        /// <param name="node1">dialog node 1</param>
        /// <param name="node2">dialog node 2</param>
        /// <returns>true if parent is found</returns>
        [return : MarshalAs(UnmanagedType.I1)]
        protected bool CheckAndSolveCommonParent(MDialogNode node1, MDialogNode node2)
        {
            MDialogNode lower_node = null;
            MDialogNode higher_node = null;

            List<MDialogNode> parent_children = new List<MDialogNode>();

            // --- check if the nodes share the same parent ---

            List<MDialogNode> node1_parents = new List<MDialogNode>();
            node1.GetParentNodes(node1_parents);

            List<MDialogNode> node2_parents = new List<MDialogNode>();
            node2.GetParentNodes(node2_parents);

            MDialogNode parent;
            // The single shared parent case uses the two nodes directly. Otherwise the common
            // ancestor with the largest X is taken, and for each node the matching child branch
            // below it.
            if (node1_parents.Count == 1 && node2_parents.Count == 1 && node1.FirstParent.Equals(node2.FirstParent))
            {
                parent = node1.FirstParent;
                lower_node = node1;
                higher_node = node2;
                parent.GetChildNodes(parent_children);
            }
            else
            {
                List<MDialogNode> found_parents = new List<MDialogNode>();

                HashSet<MDialogNode> node1_parent_set = new HashSet<MDialogNode>();
                GetAllParentNodes(node1, node1_parent_set);

                HashSet<MDialogNode> node2_parent_set = new HashSet<MDialogNode>();
                GetAllParentNodes(node2, node2_parent_set);

                foreach (MDialogNode o_parent in node1_parent_set)
                {
                    if (node2_parent_set.Contains(o_parent))
                    {
                        found_parents.Add(o_parent);
                    }
                }

                if (found_parents.Count > 0)
                {
                    found_parents.Sort(MDialogLayoutManager.HorizontalComparator);
                    parent = found_parents[found_parents.Count - 1];
                    parent.GetChildNodes(parent_children);

                    foreach (MDialogNode child in parent_children)
                    {
                        // Among the parent's children, the lowest branch leading to node1 (or
                        // node1 itself) becomes lower_node. Other children leading to node2 become
                        // higher_node.
                        if ((node1_parent_set.Contains(child) || child.Equals(node1)) &&
                            (lower_node == null || lower_node.Location.Y < child.Location.Y))
                        {
                            lower_node = child;
                        }
                        else if (node2_parent_set.Contains(child) || child.Equals(node2))
                        {
                            if (higher_node == null || higher_node.Location.Y < child.Location.Y)
                            {
                                higher_node = child;
                            }
                        }
                    }
                }
                else  //no common parent = not same tree
                {
                    return false;
                }
            }

            //--- nodes share the same parent ---
            if (lower_node != null && higher_node != null && lower_node.Location.Y.Equals(higher_node.Location.Y))
            {
                // If one branch has already moved in this solve, the other is marked as checked so
                // it stays put, and the shifted branch and the siblings under it move on.
                if (m_ShiftedNodes.Contains(lower_node))
                {
                    if (!m_ShiftedNodes.Contains(higher_node))
                    {
                        m_CheckedForShifting.Add(higher_node);
                        ShiftChildren(parent, lower_node, Direction.DOWN);
                        return true;
                    }
                }
                else if (m_ShiftedNodes.Contains(higher_node))
                {
                    m_CheckedForShifting.Add(lower_node);
                    ShiftChildren(parent, higher_node, Direction.DOWN);
                    return true;
                }

                MDialogNode lowestNode = null;
                MDialogNode higherNode = null;
                PointF lowestOriginalLocation;
                if (m_OriginalLocations.TryGetValue(node1.Properties.UUID, out lowestOriginalLocation))
                {
                    PointF higherOriginalLocation;
                    if (m_OriginalLocations.TryGetValue(node2.Properties.UUID, out higherOriginalLocation))
                    {
                        // Pre-refresh Y positions, when recorded for both nodes, decide which node
                        // keeps the upper place. Equal originals fall through to the current
                        // sibling order.
                        if (lowestOriginalLocation.Y < higherOriginalLocation.Y)
                        {
                            lowestNode = lower_node;
                            higherNode = higher_node;
                        }
                        else if (higherOriginalLocation.Y < lowestOriginalLocation.Y)
                        {
                            lowestNode = higher_node;
                            higherNode = lower_node;
                        }
                    }
                }

                Comparison<MDialogNode> comparator = new Comparison<MDialogNode>(YPositionComparator);
                parent_children.Sort(comparator);
                if (lowestNode != null && higherNode != null)
                {
                    // The sibling just under the upper node is skipped when it is the other
                    // overlapping node. Whatever sibling follows is moved down with the rest, to
                    // open a cell.
                    int index = parent_children.IndexOf(higherNode) + 1;
                    if (index < parent_children.Count)
                    {
                        if (parent_children[index] == lowestNode)
                        {
                            index++;
                        }                        
                        if (index < parent_children.Count)
                        {
                            MDialogNode under_node = parent_children[index];
                            ShiftChildren(parent, under_node, Direction.DOWN);
                        }
                    }
                    ShiftNode(higherNode, Direction.DOWN, 1);
                    ShiftChildren(higherNode, null, Direction.DOWN);
                    return true;
                }

                if (parent_children.IndexOf(lower_node) < parent_children.IndexOf(higher_node))
                {
                    ShiftChildren(parent, higher_node, Direction.DOWN);
                }
                else
                {
                    ShiftChildren(parent, lower_node, Direction.DOWN);
                }
                return true;
            }

            // check children
            if (lower_node != null && higher_node != null)
            {
                if (lower_node.Location.Y < higher_node.Location.Y)
                {
                    ShiftChildren(parent, higher_node, Direction.DOWN);	
                }
                else
                {
                    ShiftChildren(parent, lower_node, Direction.DOWN);
                }
                return true;
            }
            return false;

        }

        /// <summary>
        /// Shifts nodes that overlap when a node has parent nodes in wich one can be reached
        /// from the first parent node.
        /// </summary>
        /// <param name="node1">dialog node 1</param>
        /// <param name="node2">dialog node 2</param>
        /// <returns>true if multiple common parents are found</returns>
        [return : MarshalAs(UnmanagedType.I1)]
        protected bool CheckAndSolveMultipleCommonParent(MDialogNode node1, MDialogNode node2)
        {
            List<MDialogNode> node1_parents = new List<MDialogNode>();
            node1.GetParentNodes(node1_parents);

            List<MDialogNode> node2_parents = new List<MDialogNode>();
            node2.GetParentNodes(node2_parents);

            // --- multiple common parent ---
            if (node1_parents.Count > 1 && node2_parents.Count == node1_parents.Count)
            {
                foreach (MDialogNode node1_parent in node1_parents)
                {
                    if (!node2_parents.Contains(node1_parent))
                    {
                        return false;
                    }
                }

                PointF node1_OriginalLocation;
                if (m_OriginalLocations.TryGetValue(node1.Properties.UUID, out node1_OriginalLocation))
                {
                    PointF node2_OriginalLocation;
                    if (m_OriginalLocations.TryGetValue(node2.Properties.UUID, out node2_OriginalLocation))
                    {
                        if (node1_OriginalLocation.Y < node2_OriginalLocation.Y)
                        {
                            ShiftNode(node2, Direction.DOWN, 1);				
                        }
                        else
                        {
                            ShiftNode(node1, Direction.DOWN, 1);			
                        }
                        return true;
                    }
                }

                List<MDialogNode> parent_children = new List<MDialogNode>();
                node1_parents[0].GetChildNodes(parent_children);
                Comparison<MDialogNode> comparator = new Comparison<MDialogNode>(YPositionComparator);
                parent_children.Sort(comparator);

                if (parent_children.IndexOf(node1) < parent_children.IndexOf(node2))
                {
                    ShiftNode(node2, Direction.DOWN, 1);				
                }
                else
                {
                    ShiftNode(node1, Direction.DOWN, 1);			
                }
                return true;
            }
            return false;
        }

        protected void CheckAndSolveDifferentTree(MDialogNode node1, MDialogNode node2)
        {
            MDialogNode first_node;
            MDialogNode second_node;

            bool lower1 = false;
            bool lower2 = false;

            PointF node1_OriginalLocation;
            if (m_OriginalLocations.TryGetValue(node1.Properties.UUID, out node1_OriginalLocation))
            {
                PointF node2_OriginalLocation;
                if (m_OriginalLocations.TryGetValue(node2.Properties.UUID, out node2_OriginalLocation))
                {
                    if (node1_OriginalLocation.Y < node2_OriginalLocation.Y)
                    {
                        lower1 = true;
                    }
                    else
                    {
                        lower2 = true;
                    }
                }
            }

            // check parent
            if (node1.FirstParent != null && node2.FirstParent != null)
            {					
                // first_node is the node whose tree may move as a whole. It is node1 unless
                // node1's parent lies higher or node1 was originally higher.
                if (!(node1.FirstParent.Location.Y < node2.FirstParent.Location.Y) && !lower1)
                {
                    first_node = node1;
                    second_node = node2;
                }
                else
                {
                    first_node = node2;
                    second_node = node1;
                }

                HashSet<MDialogNode> rootNodes = FindRootNodes(first_node);
                bool shifted = false;
                // Moving a whole tree is tried only for a single-root tree whose root is above
                // second_node. Otherwise the trees under second_node are moved instead.
                if (rootNodes.Count == 1)
                {
                    foreach (MDialogNode rootNode in rootNodes)
                    {
                        if (rootNode.Location.Y < second_node.Location.Y)
                        {
                            ShiftNode(rootNode, Direction.DOWN, 1);
                            ShiftChildren(rootNode, null, Direction.DOWN);
                            shifted = true;
                        }
                    }
                    if (shifted)
                    {
                        return;
                    }
                }
                ShiftUnderlyingTrees(second_node, Direction.DOWN);
            }		
            else if (node1.FirstParent == null && !lower1)
            {
                if (node2.FirstParent == null && !lower2)
                {
                    ShiftUnderlyingTrees(node2, Direction.DOWN);
                }
                else
                {
                    ShiftUnderlyingTrees(node2, Direction.DOWN);
                }
            }
            else
            {
                ShiftUnderlyingTrees(node1, Direction.DOWN);
            }
             
        }

		/// <summary>
		/// Finds the root nodes.
		/// </summary>
		/// <param name="node">Node to use.</param>
		/// <returns>root node list</returns>
		protected HashSet<MDialogNode> FindRootNodes(MDialogNode node)
		{
			HashSet<MDialogNode> rootNodes = new HashSet<MDialogNode>();

			HashSet<MDialogNode> parentNodes = new HashSet<MDialogNode>();
			GetAllParentNodes(node, parentNodes);

			foreach (MDialogNode parentNode in parentNodes)
			{
				if (parentNode.FirstParent == null)
				{
					rootNodes.Add(parentNode);
				}
			}

			// A node without ancestors is its own root, so two nodes in separate parentless trees
			// never share a root.
			if (rootNodes.Count == 0)
			{
				rootNodes.Add(node);
			}
			return rootNodes;
		}

		/// <summary>
		/// Determines if the specified nodes are in the same tree.
		/// </summary>
		/// <param name="node1">First node.</param>
		/// <param name="node2">Second node.</param>
		/// <returns>True if the nodes are in the same tree, false if not.</returns>
		[return : MarshalAs(UnmanagedType.I1)]
		protected bool SameTree(MDialogNode node1, MDialogNode node2)
		{
			HashSet<MDialogNode> rootNodes_1 = FindRootNodes(node1);
			HashSet<MDialogNode> rootNodes_2 = FindRootNodes(node2);			

			foreach (MDialogNode rootNode in rootNodes_1)
			{
				if (rootNodes_2.Contains(rootNode))
				{
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// Collects all parent nodes recursively for a specific node.
		/// </summary>
		/// <param name="node">The node to use.</param>
		/// <param name="out_parentNodes">List for the parent nodes.</param>
		protected static void GetAllParentNodes(MDialogNode node, HashSet<MDialogNode> out_parentNodes)
		{
			List<MDialogNode> parentNodes = new List<MDialogNode>();
			node.GetParentNodes(parentNodes);

			foreach (MDialogNode parentNode in parentNodes)
			{
				if (out_parentNodes.Add(parentNode))
				{
					GetAllParentNodes(parentNode, out_parentNodes);
				}
			}
		}
		
		/// <summary>
		/// Shifts the underlying nodes that are placed in the other trees
		/// </summary>
		/// <param name="startChild">starting child node</param>
		/// <param name="direction">Direction</param>
		protected void ShiftUnderlyingNodes(MDialogNode startChild, Direction direction)
		{
			// Every node above startChild is marked as checked first, so the shifts that follow
			// can only move nodes at or below it and never push anything upward into space above
			// the start.
			m_CheckedForShifting.Clear();
			foreach (MDialogNode node in m_Graph.Nodes)
			{
				if (node.Location.Y < startChild.Location.Y)
				{
					m_CheckedForShifting.Add(node);
				}
			}

			ShiftUnderlyingNodesThisTree(startChild, direction);
			ShiftUnderlyingTrees(startChild, direction);

			// The checked set is cleared on exit, so the marks made here do not block later shifts
			// in the same solve.
			m_CheckedForShifting.Clear();
		}

		/// <summary>
		/// Shifts nodes that are placed under the specified child node in it's own tree
		/// </summary>
		/// <param name="startChild">child node</param>
		/// <param name="direction">Direction</param>
		protected void ShiftUnderlyingNodesThisTree(MDialogNode startChild, Direction direction)
		{
			// HashSet.Add returns false for a node already handled, which stops the upward
			// recursion through FirstParent from visiting a node twice and looping on cyclic
			// parent links.
			if (startChild != null && m_ShiftedUnderlyingNodesThisTree.Add(startChild))
			{		
				m_CheckedForShifting.Add(startChild);
				
				List<MDialogNode> parents = new List<MDialogNode>();
				startChild.GetParentNodes(parents);

				List<MDialogNode> parentChildren = new List<MDialogNode>();
				
				foreach (MDialogNode parent in parents)
				{
					List<MDialogNode> children = new List<MDialogNode>();
					parent.GetChildNodes(children);

					foreach (MDialogNode child in children)
					{
						if (!parentChildren.Contains(child))
						{
							parentChildren.Add(child);
						}
					}
				}
				// Children without a valid layout tag have not been placed yet; they are dropped
				// so they take no part in the ordering and are not shifted.
				parentChildren.RemoveAll(MDialogLayoutManager.TagIsEmpty);
				Comparison<MDialogNode> comparator = new Comparison<MDialogNode>(YPositionComparator);
				parentChildren.Sort(comparator);
				int index = parentChildren.IndexOf(startChild);

				if (index >= 0)
				{
					index++;
					// After the increment, index points one past startChild. index >= 2 means a
					// sibling sits directly above startChild at position index - 2, which can be
					// compared with startChild at index - 1.
					if (direction == Direction.DOWN && index >= 2)
					{
						PointF lowerNodeOriginal = parentChildren[index - 1].Location;
						PointF higherNodeOriginal = parentChildren[index - 2].Location;
						
						// Equal locations mean the sibling and startChild overlap exactly. If
						// startChild is the dragged one, the sibling above is pushed down one cell
						// instead.
						if (higherNodeOriginal.Equals(lowerNodeOriginal))
						{
							if (m_DraggedNodes.Contains(parentChildren[index - 1]))
							{
								MDialogNode node = parentChildren[index - 2];
								if (!m_CheckedForShifting.Contains(node))
								{
									ShiftNode(node, Direction.DOWN, 1);
									
									//check if parent child count is 1 and children of startchild count is 1 and the both children are the same
									//if true then dont shift the children of the node
									List<MDialogNode> startChildChildren = new List<MDialogNode>();
									startChild.GetChildNodes(startChildChildren);

									bool sameChild = false;
									if (startChildChildren.Count == 1)
									{
										List<MDialogNode> currentNodeChildren = new List<MDialogNode>();
										node.GetChildNodes(currentNodeChildren);

										// When both nodes lead to the same single child, that
										// child is left where it is. Otherwise it would move
										// together with the sibling and could collide with
										// startChild's branch again.
										if (currentNodeChildren.Count == 1 && startChildChildren[0].Equals(currentNodeChildren[0]))
										{
											sameChild = true;
										}
									}
									if (!sameChild)
									{
										ShiftChildren(node, null, Direction.DOWN);
									}
								}
							}
						}
					}
					// If a later sibling exists, it and everything below it under each of its
					// parents moves down. If startChild is the last sibling, the search walks up
					// to the parent, but only when there is exactly one parent.
					if (index < parentChildren.Count)
					{
						MDialogNode underlyingNode = parentChildren[index];
						List<MDialogNode> underlyingNodeParents = new List<MDialogNode>();
						underlyingNode.GetParentNodes(underlyingNodeParents);

						foreach (MDialogNode parent in underlyingNodeParents)
						{
							ShiftChildren(parent, underlyingNode, direction);
						}
					}
					else if (parents.Count == 1)
					{
						ShiftUnderlyingNodesThisTree(startChild.FirstParent, direction);
					}
				}
			}
		}

		/// <summary>
		/// Shifts the underlying trees that have their root node placed under the specified child node
		/// </summary>
		/// <param name="startChild">child node</param>
		/// <param name="direction">Direction</param>
		protected void ShiftUnderlyingTrees(MDialogNode startChild, Direction direction)
		{
			HashSet<MDialogNode> rootNodes = FindRootNodes(startChild);
			
			foreach (MDialogNode node in m_Graph.Nodes)
			{
				if (node.FirstParent == null)
				{
					if (!rootNodes.Contains(node))
					{
						// ">=" also moves a root at exactly the same Y as startChild, so trees
						// level with the start are cleared as well.
						if (node.Location.Y >= startChild.Location.Y)
						{
							ShiftNode(node, direction, 1);
							ShiftChildren(node, null, direction);
						}
					}
				}
			}
		}

		/// <summary>
		/// Shifts the specified node.
		/// </summary>
		/// <param name="node">The node to shift.</param>
		/// <param name="x">X-coordinate shifting factor.</param>
		/// <param name="y">Y-coordinate shifting factor.</param>
		protected void ShiftNode(MDialogNode node, float x, float y)
		{
            // Nodes without bounds keep only a location. Otherwise the bounds move and the
            // location is taken from them. Either way the result is rounded to whole units.
            if (node.Bounds.IsEmpty)
            {
                PointF loc = node.Location;
                loc.X = (float)Math.Round(loc.X + x);
                loc.Y = (float)Math.Round(loc.Y + y);
                node.Location = loc;
            }
            else 
            {
			    RectangleF bounds = node.Bounds;
                bounds.Offset(x, y);
                bounds.X = (float)Math.Round(bounds.X);
                bounds.Y = (float)Math.Round(bounds.Y);
			    node.Bounds = bounds;
			    PointF loc = bounds.Location;
			    node.Location = loc;
            }
			m_ShiftedNodes.Add(node);
		}

		/// <summary>
		/// Shifts the specified node in the specified direction.
		/// </summary>
		/// <param name="node">The node to shift.</param>
		/// <param name="direction">One of the enumeration values that specifies the direction.</param>
		/// <param name="nbrCells">Number of cells to shift.</param>
		protected void ShiftNode(MDialogNode node, Direction direction, int nbrCells)
		{
				// Nodes already in m_CheckedForShifting are skipped, but every call still marks
				// the node as checked afterwards, so within one solve pass a node moves at most
				// once through this overload. A second shift request for the same node is silently
				// ignored until the set is cleared.
				if (!m_CheckedForShifting.Contains(node))
				{
					switch (direction)
					{
						case Direction.UP:
							ShiftNode(node, 0, -this.m_CellSizeH * nbrCells);
							break;
						case Direction.DOWN:
							ShiftNode(node, 0, this.m_CellSizeH * nbrCells);
							break;
						case Direction.LEFT:
							ShiftNode(node, -this.m_CellSizeW * nbrCells, 0);
							break;
						case Direction.RIGHT:
							ShiftNode(node, this.m_CellSizeW * nbrCells, 0);
							break;
					}
				}
			m_CheckedForShifting.Add(node);
		}
		
		protected void ShiftNode(MDialogNode node, Direction direction)
		{
			ShiftNode(node, direction, 1);
		}

		protected void SetLocation(MDialogNode node, float x, float y)
		{
            if (node.Bounds.IsEmpty)
            {
                PointF loc = new PointF();
                loc.X = (float)System.Math.Round(x);
                loc.Y = (float)System.Math.Round(y);
                node.Location = loc;
            }
            else 
            {
			    // A new RectangleF starts at zero, so Offset places it at (x, y) with zero size.
			    RectangleF bounds = new RectangleF();
			    bounds.Offset(x, y);
                bounds.X = (float)System.Math.Round(bounds.X);
                bounds.Y = (float)System.Math.Round(bounds.Y);
                node.Bounds = bounds;
			    PointF loc = bounds.Location;
			    node.Location = loc;
            }
		}

		/// <summary>
		/// Shifts the all child nodes from the specified starting node.
		/// </summary>
		/// <param name="parent">Parent node.</param>
		/// <param name="startChild">Starting child.</param>
		/// <param name="direction">Direction</param>
		protected void ShiftChildren(MDialogNode parent, MDialogNode startChild, Direction direction)
		{
			// An upward shift whose start child already lies above its parent is not done, so
			// children never climb above their parent.
			if (direction == Direction.UP && startChild != null && startChild.Location.Y < parent.Location.Y)
			{
				return;
			}

			List<MDialogNode> children = new List<MDialogNode>();
			parent.GetChildNodes(children);
			Comparison<MDialogNode> comparator = new Comparison<MDialogNode>(YPositionComparator);
			children.Sort(comparator);

			int index = 0;
			if (startChild != null)
			{
				// IndexOf returns -1 when startChild is not a child of parent. The loop would then
				// start at -1 and throw, so callers must pass an actual child.
				index = children.IndexOf(startChild);
			}
			for (int i = index; i < children.Count; i++)
			{
				MDialogNode child = children[i];
				// Dragged nodes are never moved by child shifting, so they stay where the user
				// dropped them.
				if (!m_CheckedForShifting.Contains(child) && !m_DraggedNodes.Contains(child))
				{
					ShiftNode(child, direction, 1);
					ShiftChildren(child, null, direction);
				}
			}

			// When only part of a sibling list moved, nodes lower in the same tree must also move.
			// A root parent has no siblings, so it is skipped.
			if (startChild != null && parent.FirstParent != null)
			{
				ShiftUnderlyingNodesThisTree(parent, direction);
			}
		}

		#endregion

        protected static int YPositionComparator(MDialogNode node1, MDialogNode node2)
        {
            return (node1.Location.Y).CompareTo(node2.Location.Y);
        }

        protected static int YPositionNodeGraphNodeComparator(NodeGraph.Node node1, NodeGraph.Node node2)
        {
            return (node1.Location.Y).CompareTo(node2.Location.Y);
        }

        protected static int HorizontalVericalComparator(NodeGraph.Node node1, NodeGraph.Node node2)
        {
            int hComp = (node1.Location.X).CompareTo(node2.Location.X);
            if (hComp != 0)
            {
                return hComp;
            }
            else
            {
                return (node1.Location.Y).CompareTo(node2.Location.Y);
            }
        }

        protected static int HorizontalComparator(MDialogNode node1, MDialogNode node2)
        {
            return (node1.Location.X).CompareTo(node2.Location.X);
        }

        protected static int RevertedVerticalNoChildrenComparator(MDialogNode node1, MDialogNode node2)
        {
            // This orders by descending Y. At equal Y an ancestor sorts after its descendant, and
            // nodes that are not related compare as equal.
            int hComp = (node1.Location.Y).CompareTo(node2.Location.Y);
            if (hComp == 0)
            {
                HashSet<MDialogNode> node2Ancestors = new HashSet<MDialogNode>();
                MDialogLayoutManager.GetAllParentNodes(node2, node2Ancestors);
                if (node2Ancestors.Contains(node1))
                {
                    return 1;
                }

                HashSet<MDialogNode> node1Ancestors = new HashSet<MDialogNode>();
                MDialogLayoutManager.GetAllParentNodes(node1, node1Ancestors);
                if (node1Ancestors.Contains(node2))
                {
                    return -1;
                }
                return 0;
            }
            else
            {
                return -hComp;
            }
        }

		[return : MarshalAs(UnmanagedType.I1)]
		protected static bool TagIsEmpty(MDialogNode node)
		{
			// True for nodes not yet placed. It is used with RemoveAll to drop them.
			return !((node.Tag != null && node.Tag.Equals(node.Properties.UUID)));
		}

		protected MDialogNodeGraph m_Graph;

		/// <summary>
		/// Width of the grid cell.
		/// </summary>
		protected float m_CellSizeW;

		/// <summary>
		/// Height of the grid cell.
		/// </summary>
		protected float m_CellSizeH;

		/// <summary>
		/// True if a layout is being performed.
		/// </summary>
		protected bool m_PerformingLayout = false;

		/// <summary>
		/// The layout lock count.
		/// </summary>
		protected int m_LayoutLocked = 0;

		/// <summary>
		/// List of the removed nodes.
		/// </summary>
		protected readonly HashSet<Node> m_RemovedNodes = new HashSet<Node>();

		/// <summary>
		/// List of the checked nodes when shifting nodes.
		/// </summary>
		protected readonly HashSet<Node> m_CheckedForShifting = new HashSet<Node>();

		/// <summary>
		/// List of the shifted nodes.
		/// </summary>
		protected readonly HashSet<Node> m_ShiftedNodes = new HashSet<Node>();


		/// <summary>
		/// List of the dragged nodes.
		/// </summary>
		protected readonly HashSet<Node> m_DraggedNodes = new HashSet<Node>();

		/// <summary>
		/// List of the shifted nodes. This list is not cleared when
		/// the problem is solved but only when the layout is performed.
		/// </summary>
        protected readonly HashSet<Node> m_ShiftedUnderlyingNodesThisTree = new HashSet<Node>();

		/// <summary>
		/// List of original locations for the nodes.
		/// </summary>
        protected readonly Dictionary<string, PointF> m_OriginalLocations = new Dictionary<string, PointF>();
    }
}
