using System;
using System.Collections.Generic;
using System.Drawing;
using NodeGraph;

namespace AlreRio
{
    public partial class MDialogLayoutManager
    {
        /// <summary>
        /// Places one node on the grid: a node whose first parent is placed goes one row below
        /// that parent, right of the nodes already placed in that row; any other
        /// node starts a new tree in the first column, one row below everything placed.
        /// </summary>
        protected void AddNode(Node baseNode)
        {
            MDialogNode node = (MDialogNode)baseNode;
            m_RemovedNodes.Remove(node);
            m_CheckedForShifting.Clear();

            MDialogNode parent = node.FirstParent;
            if (parent != null && !TagIsEmpty(parent) && !m_RemovedNodes.Contains(parent))
            {
                // The row below the parent fills from the parent's column to the right, so no
                // node lands on one placed before it.
                float y = parent.Location.Y + m_CellSizeH;
                float x = parent.Location.X;
                foreach (MDialogNode other in m_Graph.Nodes)
                {
                    if (other != node && !TagIsEmpty(other) && !m_RemovedNodes.Contains(other) && Math.Abs(other.Location.Y - y) < 0.5f)
                        x = Math.Max(x, other.Location.X + m_CellSizeW);
                }
                SetLocation(node, x, y);
                node.Tag = node.Properties.UUID;
            }
            else
            {
                bool anyPlaced = false;
                foreach (MDialogNode other in m_Graph.Nodes)
                {
                    if (other != node && !TagIsEmpty(other) && !m_RemovedNodes.Contains(other))
                    {
                        anyPlaced = true;
                        break;
                    }
                }
                List<Node> others = new List<Node>(m_Graph.Nodes);
                others.Remove(node);
                float bottom = 0;
                foreach (MDialogNode other in others)
                {
                    if (!TagIsEmpty(other) && !m_RemovedNodes.Contains(other))
                        bottom = Math.Max(bottom, GetBottomBound(other));
                }
                float y = anyPlaced ? bottom + m_CellSizeH : MNodeUIConstants.NODE_BORDER;
                SetLocation(node, MNodeUIConstants.NODE_BORDER, y);
                node.Tag = node.Properties.UUID;
            }
        }

        /// <summary>Takes removed nodes out of the layout.</summary>
        protected void RemoveNodes(List<MDialogNode> nodes)
        {
            foreach (MDialogNode node in nodes)
            {
                m_RemovedNodes.Add(node);
                m_DraggedNodes.Remove(node);
                m_ShiftedNodes.Remove(node);
                node.Tag = null;
            }
        }

        /// <summary>Remembers which nodes the user drags and where they were.</summary>
        protected void OnDialogGraphElementMoved(object sender, DragElementMovedEventArgs e)
        {
            MDialogNode node = e.DragElement as MDialogNode;
            if (node == null || m_LayoutLocked != 0)
                return;
            if (m_DraggedNodes.Add(node) && !m_OriginalLocations.ContainsKey(node.Properties.UUID))
                m_OriginalLocations.Add(node.Properties.UUID, new PointF(node.Location.X - e.DeltaX, node.Location.Y - e.DeltaY));
        }

        /// <summary>Snaps the dropped nodes to the grid and moves nodes they now cover.</summary>
        protected void OnDialogGraphDragCompleted(object sender, EventArgs e)
        {
            if (m_DraggedNodes.Count == 0)
                return;
            if (m_LayoutLocked == 0)
            {
                m_Graph.LockLayout();
                List<Node> dragged = new List<Node>(m_DraggedNodes);
                foreach (MDialogNode node in dragged)
                    SnapToGrid(node);
                CheckCoveredNodes(dragged);
                m_Graph.UnlockLayout();
                m_Graph.Refresh();
            }
            m_DraggedNodes.Clear();
            m_OriginalLocations.Clear();
        }
    }

    /// <summary>Sizes of the dialog graph's layout.</summary>
    public static class MNodeUIConstants
    {
        /// <summary>Margin around a node inside its grid cell.</summary>
        public const int NODE_BORDER = 10;
    }
}
