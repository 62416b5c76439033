/*
 * Undoable editor steps stored by node UUID rather than by node object. One step is a single
 * connection made or removed, kept as the two node UUIDs and the two connector names. The other is
 * a group move, kept as two maps from UUID to position. Each undo or redo looks the nodes up again
 * in the dialog, applies the change through MDialogNodeGraph and repaints the graph. A step whose
 * nodes can no longer be found does nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using NodeGraph;

namespace AlreRio
{
    /// <summary>
    /// One undoable step of the dialog editor, kept by MCommandQueue.
    /// </summary>
    public interface MCommand
    {
        void UndoCommand();
        void RedoCommand();
        void Cleanup();
    }

    /// <summary>
    /// A connection made or removed between two dialog nodes. The nodes are held by UUID, so the
    /// command still works after the nodes were replaced (e.g. by undoing a delete).
    /// </summary>
    public class MNodeConnectionCommand : MCommand
    {
        protected MDialogNodeGraph m_Graph;
        protected IDialog m_Dialog;
        protected string m_FromNode;
        protected string m_FromConnector;
        protected string m_ToNode;
        protected string m_ToConnector;
        /// <summary>
        /// True when the recorded action was a removal. Undo then reconnects and Redo disconnects;
        /// for a made connection the two are swapped.
        /// </summary>
        protected bool m_IsRemove;

        public MNodeConnectionCommand(MDialogNodeGraph graph, NodeConnection con, bool isRemove)
        {
            m_Graph = graph;
            m_IsRemove = isRemove;
            // Both ends are cast to MDialogNode, so a connection on any other node type throws
            // InvalidCastException here.
            MDialogNode from = (MDialogNode)con.From.Node;
            MDialogNode to = (MDialogNode)con.To.Node;
            // The dialog is taken from the source node and is used later to resolve both UUIDs.
            m_Dialog = from.Properties.ParentDialog;
            m_FromNode = from.Properties.UUID;
            m_FromConnector = con.From.Name;
            m_ToNode = to.Properties.UUID;
            m_ToConnector = con.To.Name;
        }

        public virtual void UndoCommand()
        {
            if (m_IsRemove)
                Connect();
            else
                Disconnect();
        }

        public virtual void RedoCommand()
        {
            if (m_IsRemove)
                Disconnect();
            else
                Connect();
        }

        public virtual void Cleanup()
        {
        }

        /// <summary>
        /// Resolves both UUIDs in m_Dialog and then picks the connectors by name. If a name no
        /// longer matches, it falls back to the node's first output or first input. Returns false
        /// when either node is gone or no connector is found, so Connect and Disconnect then skip
        /// both the change and the repaint.
        /// </summary>
        private bool FindConnectors(out NodeConnector from, out NodeConnector to)
        {
            from = null;
            to = null;
            MDialogNode fromNode = m_Dialog.GetNodeByUUID(m_FromNode);
            MDialogNode toNode = m_Dialog.GetNodeByUUID(m_ToNode);
            if (fromNode == null || toNode == null)
                return false;
            from = fromNode.GetConnector(ConnectorType.Output, m_FromConnector) ?? fromNode.GetOutput(0);
            to = toNode.GetConnector(ConnectorType.Input, m_ToConnector) ?? toNode.GetInput(0);
            return from != null && to != null;
        }

        protected void Connect()
        {
            NodeConnector from, to;
            if (FindConnectors(out from, out to))
            {
                m_Graph.Connect(from, to);
                m_Graph.Invalidate();
            }
        }

        protected void Disconnect()
        {
            NodeConnector from, to;
            if (FindConnectors(out from, out to))
            {
                // The loop walks a copy of the connection list, so removing a connection inside it
                // cannot disturb the iteration.
                foreach (NodeConnection con in new List<NodeConnection>(from.Connections))
                {
                    // Only the first connection that ends at the target connector is removed. If
                    // there is none, the graph is just repainted.
                    if (con.To == to)
                    {
                        m_Graph.Disconnect(con);
                        break;
                    }
                }
                m_Graph.Invalidate();
            }
        }
    }

    /// <summary>
    /// Nodes moved together (e.g. by the auto-layout): keeps their positions before and after.
    /// </summary>
    public class MNodePositionCommand : MCommand
    {
        protected MDialogNodeGraph m_Graph;
        protected IDialog m_Dialog;
        protected Dictionary<string, PointF> m_OldLocations;
        protected Dictionary<string, PointF> m_NewLocations;

        /// <summary>
        /// oldLocations holds the positions before the move; the nodes' current positions are the
        /// ones after it.
        /// </summary>
        public MNodePositionCommand(MDialogNodeGraph graph, Dictionary<string, PointF> oldLocations, IDialog dialog)
        {
            m_Graph = graph;
            m_Dialog = dialog;
            // The caller's map is copied, so changing it afterwards does not alter what Undo
            // restores.
            m_OldLocations = new Dictionary<string, PointF>(oldLocations);
            m_NewLocations = new Dictionary<string, PointF>();
            // The positions after the move are read now, so the command must be built after the
            // nodes have moved. A UUID not found at this point gets no entry, and Redo leaves that
            // node where it is.
            foreach (string uuid in oldLocations.Keys)
            {
                MDialogNode node = dialog.GetNodeByUUID(uuid);
                if (node != null)
                    m_NewLocations[uuid] = node.Location;
            }
        }

        public virtual void UndoCommand()
        {
            Apply(m_OldLocations);
        }

        public virtual void RedoCommand()
        {
            Apply(m_NewLocations);
        }

        public virtual void Cleanup()
        {
        }

        /// <summary>
        /// Nodes missing from the dialog are skipped. The bounds are refreshed after all moves and
        /// before the repaint, so the graph's extent matches the new positions.
        /// </summary>
        private void Apply(Dictionary<string, PointF> locations)
        {
            foreach (KeyValuePair<string, PointF> entry in locations)
            {
                MDialogNode node = m_Dialog.GetNodeByUUID(entry.Key);
                if (node != null)
                    node.Location = entry.Value;
            }
            m_Graph.RefreshBounds();
            m_Graph.Invalidate();
        }
    }
}
