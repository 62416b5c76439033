/*
 * Undoes and redoes an insertion of nodes between a parent node and its former children. Both
 * directions work only on UUIDs: the parent, the snapshot clones in m_InsertedNodeClones, the
 * former child IDs in m_ChildConnections, the inserted roots and the saved positions. Each node is
 * looked up again on every run, so entries whose node no longer exists are skipped. Both methods
 * lock the graph layout around their edits, then unlock it and refresh it once at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace AlreRio
{
    public partial class MInsertNodeCommand
    {
        /// <summary>
        /// Undo: takes the inserted nodes out again and hangs the parent's former children back
        /// under the parent; moved nodes go back to where they were.
        /// </summary>
        protected void RemoveNodes()
        {
            MDialogNode parent = m_Dialog.GetNodeByUUID(m_ParentNode);
            // Without the parent, or with the parent off any graph, nothing is changed and the
            // layout is never locked.
            if (parent == null || parent.ParentGraph == null)
                return;
            MDialogNodeGraph graph = parent.ParentGraph;
            graph.LockLayout();

            foreach (MDialogNode clone in m_InsertedNodeClones)
            {
                MDialogNode node = m_Dialog.GetNodeByUUID(clone.Properties.UUID);
                if (node != null)
                {
                    // Both sides are cut before removal, so no surviving node keeps a link to a
                    // removed one.
                    node.DisconnectChildNodes();
                    node.DisconnectParentNodes();
                    graph.RemoveNode(node);
                    m_Dialog.RemoveNode(node);
                }
            }

            // Reattaches each former child to the parent's first output; children deleted since
            // the insert are skipped.
            foreach (string childID in m_ChildConnections)
            {
                MDialogNode child = m_Dialog.GetNodeByUUID(childID);
                if (child != null)
                    graph.Connect(parent.GetOutput(0), child.GetInput(0));
            }

            // Null when the insert moved no nodes.
            if (m_MovedNodes != null)
            {
                foreach (KeyValuePair<string, PointF> moved in m_MovedNodes)
                {
                    MDialogNode node = m_Dialog.GetNodeByUUID(moved.Key);
                    if (node != null)
                        node.Location = moved.Value;
                }
            }

            graph.UnlockLayout();
            graph.Refresh();
        }

        /// <summary>
        /// Redo: adds copies of the inserted nodes with their links, puts the inserted roots under
        /// the parent and the parent's former children under the inserted leaves.
        /// </summary>
        protected void ReAddNodes()
        {
            MDialogNode parent = m_Dialog.GetNodeByUUID(m_ParentNode);
            if (parent == null || parent.ParentGraph == null)
                return;
            MDialogNodeGraph graph = parent.ParentGraph;
            graph.LockLayout();

            foreach (MDialogNode clone in m_InsertedNodeClones)
            {
                // A fresh copy is added, so the stored snapshot stays untouched and the next redo
                // can copy it again.
                MDialogNode node = (MDialogNode)clone.Clone();
                node.DisconnectChildNodes();
                node.DisconnectParentNodes();
                node.PostSerializing(null);
                graph.AddNode(node, false);
                m_Dialog.AddNode(node);
            }

            List<string> children = new List<string>();
            foreach (MDialogNode clone in m_InsertedNodeClones)
            {
                // Finds the added copy only if it carries the snapshot's UUID; otherwise none of
                // its links are restored.
                MDialogNode node = m_Dialog.GetNodeByUUID(clone.Properties.UUID);
                // The list is reused for every node and emptied before each fill.
                children.Clear();
                clone.Properties.GetChildren(children);
                foreach (string childID in children)
                {
                    MDialogNode child = m_Dialog.GetNodeByUUID(childID);
                    if (node != null && child != null)
                    {
                        node.Properties.RemoveChild(childID);
                        graph.Connect(node.GetOutput(0), child.GetInput(0));
                    }
                }
            }

            // Example: parent P had children A and B, and X was inserted. The loop above gave X→A
            // and X→B from the snapshot; here P→A and P→B are cut, and below P→X is made.
            foreach (string childID in m_ChildConnections)
            {
                MDialogNode child = m_Dialog.GetNodeByUUID(childID);
                if (child != null)
                    parent.DisconnectChild(child);
            }
            foreach (string rootID in m_InsertedRootNodes)
            {
                MDialogNode root = m_Dialog.GetNodeByUUID(rootID);
                if (root != null)
                    graph.Connect(parent.GetOutput(0), root.GetInput(0));
            }

            graph.UnlockLayout();
            graph.Refresh();
        }
    }
}
