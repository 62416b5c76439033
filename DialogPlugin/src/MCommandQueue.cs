/*
 * Keeps a linear undo/redo history of editing commands and supplies a command that adds or deletes
 * dialog graph nodes from saved snapshots. MCommandQueue holds an index that splits the list into
 * applied commands (before it) and undone ones (from it on). Undo and Redo call the command's
 * UndoCommand or RedoCommand and raise QueueChanged after each change. MAddNodesCommand clones the
 * affected nodes and records their parent UUIDs when it is built, so it can rebuild or remove them
 * later in either direction. MSpeakerList is a speaker slot whose equality comes from its display
 * text and which RemapSpeakerIndex matches across lists by m_TempID.
 */
#define DEBUG

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

namespace AlreRio
{
    /// <summary>
    /// A numbered speaker slot and its speakers; a slot index of -1 marks an unassigned slot whose
    /// display text is empty.
    /// </summary>
    public class MSpeakerList
    {
        public MSpeakerList ()
        {
            m_SpeakerSlotIndex = -1;
            m_Speakers = null;
            m_TempID = 0;
        }

        /// <summary>
        /// Zero-based slot index; DisplayString shows it one-based.
        /// </summary>
        public int m_SpeakerSlotIndex;
        public List<MSpeaker> m_Speakers;
        /// <summary>
        /// Identity key that RemapSpeakerIndex uses to find the same slot in a rebuilt list,
        /// independent of position or display text.
        /// </summary>
        public int m_TempID;

        public int SpeakerSlot
        {
            get { return this.m_SpeakerSlotIndex; }
        }

        /// <summary>
        /// Hash and equality both come from DisplayString, so two instances with the same slot
        /// number and speaker names are interchangeable as dictionary keys, as in the replaceBy
        /// map.
        /// </summary>
        public override int GetHashCode()
        {
            return this.DisplayString.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // The exact type check means a subclass instance never equals an MSpeakerList.
            if ((null != obj) &&
                (obj.GetType() == typeof(MSpeakerList)))
            {
                return this.DisplayString.Equals(((MSpeakerList)obj).DisplayString);
            }
            return false;
        }

        public MSpeakerList Self
        {
            get { return this; }
        }

        /// <summary>
        /// Builds "slot. name,name" from the one-based slot and the speakers' display names; for
        /// example slot index 2 with speakers A and B gives "3. A,B". m_Speakers must be non-null
        /// whenever the slot index is zero or more.
        /// </summary>
        public string DisplayString
        {
            get
            {
                if (this.m_SpeakerSlotIndex >= 0)
                {
                    string ret_val = ((this.m_SpeakerSlotIndex + 1).ToString() + ". ");

                    int specsize = this.m_Speakers.Count;
                    int specmax = specsize - 1;

                    for (int specnr = 0; specnr < specsize; ++specnr)
                    {
                        string sep;
                        // The last speaker gets no trailing comma; a single speaker yields just
                        // "1. A".
                        if (specnr == specmax)
                        {
                            sep = "";
                        }
                        else
                        {
                            sep = ",";
                        }

                        MSpeaker speaker = this.m_Speakers[specnr];

                        ret_val += (speaker.m_DisplayName + sep);
                    }

                    return ret_val;
                }
                else
                {
                    return "";
                }
            }
        }

        override public string ToString()
        {
            return this.DisplayString;
        }

        /// <summary>
        /// Translates an index into oldSpeakers to the matching index in newSpeakers by m_TempID,
        /// optionally swapping the old entry for a replacement first. Returns -1 if oldSpeaker is
        /// out of range or no new entry has the same m_TempID. For example, if oldSpeakers[1] has
        /// m_TempID 7 and newSpeakers have TempIDs 3 and 7, the result is 1.
        /// </summary>
        public static int RemapSpeakerIndex(int oldSpeaker, List<MSpeakerList> newSpeakers, List<MSpeakerList> oldSpeakers, Dictionary<MSpeakerList, MSpeakerList> replaceBy )
        {
            if ((oldSpeaker >= 0) && (oldSpeaker < oldSpeakers.Count))
            {
                MSpeakerList oldSpeakerList = oldSpeakers[oldSpeaker];

                int newSpeaker = 0;

                // The lookup uses display-string equality, so any entry with the same text as a
                // key is replaced.
                if ((null != replaceBy) && (replaceBy.ContainsKey(oldSpeakerList)))
                {
                   oldSpeakerList = replaceBy[oldSpeakerList];
                }

                // The first match wins if several new entries share a m_TempID.
                foreach (MSpeakerList readSpeakerList in newSpeakers)
                {
                    if (readSpeakerList.m_TempID == oldSpeakerList.m_TempID)
                    {
                        return newSpeaker;
                    }

                    ++newSpeaker;
                }
            }

            return -1;
        }
    }

    public class MCommandQueue
    {
        /// <summary>
        /// Count of applied commands; entries at this index and after are undone commands available
        /// to Redo.
        /// </summary>
        private int m_CommandIndex;
        private readonly List<MCommand> m_CommandQueue;

        public event EventHandler QueueChanged;


        public MCommandQueue()
        {
            m_CommandIndex = 0;
            m_CommandQueue = new List<MCommand>();
        }

        /// <summary>
        /// Calls Cleanup on every command, disposes those that implement IDisposable, then empties
        /// the history and notifies listeners.
        /// </summary>
        public void ClearQueue()
        {
            foreach (MCommand command in m_CommandQueue)
            {
                command.Cleanup();
                IDisposable disp_command = command as IDisposable;
                if (null != disp_command)
                {
                    disp_command.Dispose();
                }
            }
            m_CommandQueue.Clear();
            m_CommandIndex = 0;

            EventArgs e = new EventArgs();
            if (null != QueueChanged)
            {
                QueueChanged(this, e);
            }
        }

        /// <summary>
        /// Appending after some undos throws away the redo tail. For example, with 5 commands and
        /// index 3, entries 3 and 4 are cleaned up and removed, cmd is appended, and count and
        /// index both become 4.
        /// </summary>
        public void AddToQueue(MCommand cmd)
        {
            for (int remove_index = m_CommandIndex; remove_index < m_CommandQueue.Count; ++remove_index)
            {
                m_CommandQueue[remove_index].Cleanup();
            }

            m_CommandQueue.RemoveRange(m_CommandIndex, m_CommandQueue.Count - m_CommandIndex);
            m_CommandQueue.Add(cmd);
            ++m_CommandIndex;

            EventArgs e = new EventArgs();
            if (null != QueueChanged)
            {
                QueueChanged(this, e);
            }
        }

        /// <summary>
        /// True only while at least one command is applied; after undoing everything it is false
        /// even though redo entries remain.
        /// </summary>
        public bool HasChanges()
        {
            return (m_CommandIndex > 0);
        }

        public void Undo()
        {
            if (m_CommandIndex > 0)
            {
                // The most recently applied command sits just below the index.
                MCommand undoCommand = m_CommandQueue[m_CommandIndex - 1];

                undoCommand.UndoCommand();

                --m_CommandIndex;

                EventArgs e = new EventArgs();
                if (null != QueueChanged)
                {
                    QueueChanged(this, e);
                }
            }
        }

        public void Redo()
        {
            if (m_CommandIndex < m_CommandQueue.Count)
            {
                // The next command to redo sits at the index itself.
                MCommand redoCommand = m_CommandQueue[m_CommandIndex];

                redoCommand.RedoCommand();
                ++m_CommandIndex;

                EventArgs e = new EventArgs();
                if (null != QueueChanged)
                {
                    QueueChanged(this, e);
                }
            }
        }
    }

    /// <summary>
    /// Reversible add or delete of a set of nodes, kept as clones taken when the command is built.
    /// m_IsDelete picks the direction: for a delete, Undo re-adds and Redo removes; for an add, the
    /// opposite.
    /// </summary>
    public class MAddNodesCommand : MCommand
    {
        protected bool m_IsDelete;

        protected MDialogNodeGraph m_ParentGraph;

        protected IDialog m_Dialog;
        protected List<String> m_NodeIDs;

        protected List<MDialogNode> m_DiagNodes;

        protected Dictionary<String, List<String>> m_ParentConnections;

        /// <summary>
        /// Node positions applied after each re-add or remove; every such call swaps this map for
        /// the positions the nodes had just before, so the next call in the opposite direction
        /// restores them.
        /// </summary>
        protected Dictionary<String, PointF> m_MovedNodes;

        public MAddNodesCommand(IDialog diag, List<String> nodeIDs, bool isDelete, Dictionary<String, PointF> movedNodes)
        {
            m_IsDelete = isDelete;

            m_ParentGraph = null;

            m_Dialog = diag;
            m_NodeIDs = nodeIDs;
            m_MovedNodes = movedNodes;

            m_DiagNodes = new List<MDialogNode>();
            m_ParentConnections = new Dictionary<String, List<String>>();

            List<MDialogNode> parentNodes = new List<MDialogNode>();
            MDialogNode diagnodeClone;
            List<String> parentIDs;

            MDialogNode diagNode;

            foreach (String nodeID in nodeIDs)
            {
                diagNode = diag.GetNodeByUUID(nodeID);

                if (null != diagNode)
                {
                    // The graph comes from the last node found; if no ID resolves, it stays null
                    // and the re-add and remove steps do nothing.
                    m_ParentGraph = diagNode.ParentGraph;
                    Debug.Assert(true, "Failed to find node!");

                    diagnodeClone = (MDialogNode)diagNode.Clone();
                    // The highlight flag is cleared so restored nodes do not come back drawn as
                    // selected.
                    diagnodeClone.RenderFlag = diagnodeClone.RenderFlag & ~NodeGraph.RenderFlag.UC_RENDER_FLAG_HIGHLIGHT;

                    parentNodes.Clear();
                    diagNode.GetParentNodes(parentNodes);

                    parentIDs = new List<String>();
                    foreach (MDialogNode tmpnode in parentNodes)
                    {
                        parentIDs.Add(tmpnode.Properties.UUID);
                    }
                    // Parent UUIDs are stored per node so ReAddNodes can reconnect each restored
                    // node to its parents.
                    m_ParentConnections[diagNode.Properties.UUID] = parentIDs;
                    m_DiagNodes.Add(diagnodeClone);
                }
            }
        }

        public MAddNodesCommand(IDialog diag, List<String> nodeIDs, bool isDelete)
            : this(diag, nodeIDs, isDelete, null)
        {
        }

        public virtual void UndoCommand()
        {
            if (m_DiagNodes.Count != 0)
            {
                if (m_IsDelete)
                {
                    this.ReAddNodes();
                }
                else
                {
                    this.RemoveNodes();
                }
            }
        }

        public virtual void RedoCommand()
        {
            if (m_DiagNodes.Count != 0)
            {
                if (m_IsDelete)
                {
                    this.RemoveNodes();
                }
                else
                {
                    this.ReAddNodes();
                }
            }
        }

        /// <summary>
        /// After Cleanup the clone list is empty, so later Undo and Redo calls do nothing.
        /// </summary>
        public virtual void Cleanup()
        {
            foreach (MDialogNode clone in m_DiagNodes)
            {
                clone.Dispose();
            }
            m_DiagNodes.Clear();
        }

        protected void ReAddNodes()
        {
            Debug.Assert(null != m_ParentGraph, "Failed to find parentgraph!");
            MDialogNodeGraph thisGraph = m_ParentGraph;

            if (null != thisGraph)
            {
                // Layout stays locked while nodes and connections are rebuilt and is unlocked
                // before the scroll update and refresh.
                thisGraph.LockLayout();

                // Captures the current positions of the moved nodes before anything changes, to
                // become the new m_MovedNodes at the end.
                Dictionary<String, PointF> oldMovedNodes = new Dictionary<String, PointF>();
                {
                    Dictionary<String, PointF> tmpMovedNodes = m_MovedNodes;
                    if (null != tmpMovedNodes)
                    {
                        foreach (String nodeID in tmpMovedNodes.Keys)
                        {
                            MDialogNode movedNode = m_Dialog.GetNodeByUUID(nodeID);
                            if (null != movedNode)
                            {
                                PointF oldLocation = movedNode.Location;
                                oldMovedNodes.Add(nodeID, oldLocation);
                            }
                        }
                    }
                }

                HashSet<String> reAddedUUIDs = new HashSet<String>();
                foreach (MDialogNode diagNode in m_DiagNodes)
                {
                    // The stored snapshot is cloned again, leaving it intact for later redo and
                    // undo cycles; its copied connections are dropped so links are rebuilt only
                    // from the saved UUIDs.
                    MDialogNode clone = (MDialogNode)diagNode.Clone();
                    clone.DisconnectChildNodes();
                    clone.DisconnectParentNodes();

                    clone.PostSerializing(null);
                    m_ParentGraph.AddNode(clone, false);
                    m_Dialog.AddNode(clone);

                    reAddedUUIDs.Add(clone.Properties.UUID);
                }

                List<String> checkChildren = new List<String>();
                // Every node is added before any connection is made, so links between two restored
                // nodes can be resolved by UUID.
                foreach (MDialogNode diagNode in m_DiagNodes)
                {
                    MDialogNode existingNode = m_Dialog.GetNodeByUUID(diagNode.Properties.UUID);
                    if (null != existingNode)
                    {
                        foreach (String parentID in m_ParentConnections[diagNode.Properties.UUID])
                        {
                            MDialogNode parentNode = m_Dialog.GetNodeByUUID(parentID);
                            // Because parents that were re-added are skipped here, a link between
                            // two restored nodes comes only from the child pass below, so it is
                            // made once.
                            if ((null != parentNode) && (!reAddedUUIDs.Contains(parentNode.Properties.UUID)))
                            {
                                // only connect to parent if it has not been re-added as well (because
                                // in this case we'll connect to the clone)
                                m_ParentGraph.Connect(parentNode.GetOutput(0), existingNode.GetInput(0));
                            }
                        }

                        checkChildren.Clear();
                        // Children come from the snapshot's properties; each child ID is removed
                        // from the live node's properties before Connect links the nodes again.
                        diagNode.Properties.GetChildren(checkChildren);

                        foreach (String childID in checkChildren)
                        {
                            existingNode.Properties.RemoveChild(childID);

                            MDialogNode childNode = m_Dialog.GetNodeByUUID(childID);
                            Debug.Assert(null != childNode, "Failed to find child node!");

                            m_ParentGraph.Connect(existingNode.GetOutput(0), childNode.GetInput(0));
                        }
                    }
                }

                // A second PostSerializing pass runs once all connections exist.
                foreach (MDialogNode diagNode in m_DiagNodes)
                {
                    MDialogNode existingNode = m_Dialog.GetNodeByUUID(diagNode.Properties.UUID);
                    if (null != existingNode)
                    {
                        existingNode.PostSerializing(null);
                    }
                }

                {
                    Dictionary<String, PointF> tmpMovedNodes = m_MovedNodes;
                    if (null != tmpMovedNodes)
                    {
                        foreach (String nodeID in tmpMovedNodes.Keys)
                        {
                            PointF newPos = m_MovedNodes[nodeID];

                            MDialogNode movedNode = m_Dialog.GetNodeByUUID(nodeID);
                            if (null != movedNode)
                            {
                                movedNode.Location = newPos;
                            }
                        }

                        // Example: if the map holds node X at (10,10) while X sits at (50,50), X
                        // moves to (10,10) and the map now holds (50,50).
                        m_MovedNodes = oldMovedNodes;
                    }
                }

                IDisposable disp_checkChildren = checkChildren as IDisposable;
                if (null != disp_checkChildren)
                {
                    disp_checkChildren.Dispose();
                }

                thisGraph.UnlockLayout();
                thisGraph.ForceUpdateScroll();
                thisGraph.Refresh();
            }
        }

        /// <summary>
        /// Removes the nodes by their original IDs, not the clones, keeping the positions of the
        /// nodes that remain.
        /// </summary>
        protected void RemoveNodes()
        {
            Debug.Assert(null != m_ParentGraph, "Failed to find parentgraph!");
            MDialogNodeGraph thisGraph = m_ParentGraph;

            if (null != thisGraph)
            {
                thisGraph.LockLayout();

                foreach (String diagnodeId in m_NodeIDs)
                {
                    MDialogNode diagNode = m_Dialog.GetNodeByUUID(diagnodeId);
                    if (null != diagNode)
                    {
                        // Connections are cut and the node is marked as deleting before the
                        // location snapshot and the removal.
                        diagNode.DisconnectChildNodes();
                        diagNode.DisconnectParentNodes();
                        diagNode.MarkDeleting();
                    }
                }

                // Snapshot of every node's position before removal, used to put nodes back after
                // the graph removes nodes.
                List<MDialogNode> dialogNodes = new List<MDialogNode>();
                m_Dialog.GetNodes(dialogNodes);

                Dictionary<String, PointF> newMovedNodes = new Dictionary<String, PointF>();
                foreach (MDialogNode readNode in dialogNodes)
                {
                    PointF newLocation = readNode.Location;
                    newMovedNodes.Add(readNode.Properties.UUID, newLocation);
                }

                Dictionary<String, PointF> oldMovedNodes = new Dictionary<String, PointF>();
                {
                    Dictionary<String, PointF> tmpMovedNodes = m_MovedNodes;
                    if (null != tmpMovedNodes)
                    {
                        foreach (String nodeID in tmpMovedNodes.Keys)
                        {
                            MDialogNode movedNode = m_Dialog.GetNodeByUUID(nodeID);
                            if (null != movedNode)
                            {
                                PointF oldLocation = movedNode.Location;
                                oldMovedNodes.Add(nodeID, oldLocation);
                            }
                        }
                    }
                }

                // IDs that no longer resolve to a node are skipped.
                foreach (String diagnodeId in m_NodeIDs)
                {
                    MDialogNode diagNode = m_Dialog.GetNodeByUUID(diagnodeId);
                    if (null != diagNode)
                    {
                        m_ParentGraph.RemoveNode(diagNode);
                    }
                }

                foreach (KeyValuePair<String, PointF> pair in newMovedNodes)
                {
                    MDialogNode existingNode = m_Dialog.GetNodeByUUID(pair.Key);
                    if (null != existingNode)
                    {
                        Object tag = existingNode.Tag;
                        // Only nodes whose Tag has non-empty text get their earlier position back.
                        if ((null != tag) && (!String.IsNullOrEmpty(tag.ToString())))
                        {
                            PointF nodePos = pair.Value;
                            existingNode.Location = nodePos;
                        }
                    }
                }

                {
                    // Same position swap as in ReAddNodes, so undoing the removal returns moved
                    // nodes to where they were.
                    Dictionary<String, PointF> tmpMovedNodes = m_MovedNodes;
                    if (null != tmpMovedNodes)
                    {
                        foreach (String nodeID in tmpMovedNodes.Keys)
                        {
                            PointF newPos = m_MovedNodes[nodeID];

                            MDialogNode movedNode = m_Dialog.GetNodeByUUID(nodeID);
                            if (null != movedNode)
                            {
                                movedNode.Location = newPos;
                            }
                        }

                        m_MovedNodes = oldMovedNodes;
                    }
                }

                thisGraph.UnlockLayout();

                thisGraph.Refresh();
            }
        }
    }
}
