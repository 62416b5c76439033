using System;
using NodeGraph;

namespace AlreRio
{
    public partial class MDialogNodeGraph
    {
        /// <summary>Adds a node; without centerOnNode the view stays where it is (undo/redo).</summary>
        public bool AddNode(Node node, bool centerOnNode)
        {
            bool result = AddNode(node);
            if (!centerOnNode && m_CenterTarget == node)
                m_CenterTarget = null;
            return result;
        }

        /// <summary>While nodes are dragged the graph's extent changes: the scroll bars follow.</summary>
        protected void OnDragElementMoved(object sender, DragElementMovedEventArgs e)
        {
            MDialogNode node = e.DragElement as MDialogNode;
            if (node != null)
                node.InvalidateBounds();
            m_UpdateVScroll = true;
            m_UpdateHScroll = true;
        }
    }
}
