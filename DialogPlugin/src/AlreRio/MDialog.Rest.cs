/*
 * Keeps a dialog's nodes in a managed map keyed by UUID, alongside an engine dialog that exists
 * only when the dialog was built with createNative, and runs structural checks over that map.
 * Adding and removing nodes go through the map first, and removal reaches the engine only for
 * UUIDs that were actually present. A root is any node that no other node lists as a child:
 * IsStructureValid combines each node's own evaluation with the rule that a non-empty dialog needs
 * at least one root. CheckFlagCombinations compares sibling flag sets against the ignore list of
 * the parent, or of the dialog at root level. When UUIDs change, RemapChildren rewrites child
 * references and UpdateDialogNodeMap re-keys the map, because both hold UUID strings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AlnoTix;

namespace AlreRio
{
    public partial class MDialog
    {
        /// <summary>
        /// Speaker slots indexed by position; AutoAssignSpeaker reads a node's Speaker value as an
        /// index into this list.
        /// </summary>
        private List<MSpeakerList> m_SpeakerList = new List<MSpeakerList>();

        /// <summary>
        /// A new, empty dialog. With createNative the engine's dialog is made too (a new UUID);
        /// without it, only managed nodes are kept (e.g. node templates).
        /// </summary>
        public unsafe MDialog(bool createNative)
        {
            m_TagManager = new MDialogTagManager();
            m_FlagManager = new MDialogFlagManager();
            m_DialogNodes = new Dictionary<string, IBaseNodeProperties>();
            m_IgnoreInvalidFlagCombinations = new List<MInvalidFlagCombination>();
            m_NextNodeID = 0;
            m_ReadOnly = false;
            m_Changed = false;
            m_NeedsLayout = true;
            // The engine dialog gets a fresh GUID string; when it is null, every engine call in
            // these methods is skipped.
            m_NativeDialog = createNative ? LSDialogs.Dialog.Create(Guid.NewGuid().ToString(), "") : null;
            // A weak handle lets the dialog be reached through the handle without keeping it
            // alive; its Target reads null once the dialog is collected.
            m_GCHandle = GCHandle.Alloc(this, GCHandleType.Weak);
        }

        /// <summary>The dialog-wide ignored flag combinations (those of the root nodes).</summary>
        public List<MInvalidFlagCombination> IgnoredInvalidFlagCombinations
        {
            get { return m_IgnoreInvalidFlagCombinations; }
        }

        /// <summary>Sets the node id counter (after a load), so new nodes get unused ids.</summary>
        public void SetNextNodeID(uint id)
        {
            // The value is stored as is, so it must be above every id already in use; a lower
            // value lets a new node reuse an existing id.
            m_NextNodeID = id;
        }

        internal uint NextNodeIDValue
        {
            get { return m_NextNodeID; }
        }

        internal unsafe void SetFilePath(string path)
        {
            // A dialog without an engine half drops the path here.
            if (m_NativeDialog != null)
                LSDialogs.Dialog.SetFilePath(m_NativeDialog, path);
        }

        internal unsafe void SetUUID(string uuid)
        {
            if (m_NativeDialog != null)
                LSDialogs.Dialog.SetUUID(m_NativeDialog, uuid);
        }

        private void AddManagedNode(MDialogNode node)
        {
            IBaseNodeProperties properties = (IBaseNodeProperties)node.Properties;
            // The indexer overwrites, so a second node with the same UUID replaces the first entry
            // instead of throwing.
            m_DialogNodes[properties.UUID] = properties;
        }

        public virtual unsafe void RemoveNode(MDialogNode node)
        {
            if (node == null || node.Properties == null)
                return;
            string uuid = node.Properties.UUID;
            // Remove returns false for an unknown UUID, so a node is only removed from the engine
            // if it was in the map, and removing it twice does nothing.
            if (!m_DialogNodes.Remove(uuid))
                return;
            if (m_NativeDialog != null)
                LSDialogs.Dialog.RemoveNode(m_NativeDialog, ((IBaseNodeProperties)node.Properties).NativeNode);
        }

        public virtual void GetRootNodes(List<MDialogNode> out_nodes)
        {
            // Every UUID that some node lists as a child, gathered in one pass before roots are
            // picked.
            HashSet<string> children = new HashSet<string>();
            List<string> nodeChildren = new List<string>();
            foreach (IBaseNodeProperties properties in m_DialogNodes.Values)
            {
                nodeChildren.Clear();
                properties.GetChildren(nodeChildren);
                children.UnionWith(nodeChildren);
            }
            foreach (KeyValuePair<string, IBaseNodeProperties> entry in m_DialogNodes)
            {
                // A root is a node no other node lists as a child; entries without a
                // ParentDialogNode are skipped. Example: A lists B and B lists C gives only A,
                // while a cycle A to B to A gives none. out_nodes is appended to and never
                // cleared.
                if (!children.Contains(entry.Key) && entry.Value.ParentDialogNode != null)
                    out_nodes.Add(entry.Value.ParentDialogNode);
            }
        }

        public virtual bool GetDefinedFlagsForCategory(string category, List<IFlag> out_flags)
        {
            MFlagDescription description = m_FlagManager.GetFlagCategory(category);
            // An unknown category returns false without touching out_flags.
            return description != null && m_FlagManager.GetDefinedFlagsForCategory(description, out_flags);
        }

        /// <summary>
        /// Checks every node (EvaluateStructure) and that a dialog has at least one root node; each
        /// problem is posted to the message service.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsStructureValid()
        {
            bool valid = true;
            IMessageService messageService = ToolFramework.Instance.MessageService;
            // Names the dialog in every message; a dialog that has no file yet gets a placeholder.
            string name = string.IsNullOrEmpty(FilePath) ? "<new dialog>" : FilePath;
            foreach (IBaseNodeProperties properties in m_DialogNodes.Values)
            {
                string messages = properties.EvaluateStructure();
                if (!string.IsNullOrEmpty(messages))
                {
                    valid = false;
                    // EvaluateStructure packs several problems into one ';'-separated string, so
                    // "a;b" posts two errors. The loop checks all nodes and does not stop at the
                    // first failing one.
                    foreach (string message in messages.Split(';'))
                        messageService.PostErrorMessage("Dialog " + name + ", node " + properties.ID + " (" + properties.UUID + "): " + message);
                }
            }
            // An empty dialog passes; the root check only runs when there are nodes.
            if (m_DialogNodes.Count > 0)
            {
                List<MDialogNode> roots = new List<MDialogNode>();
                GetRootNodes(roots);
                if (roots.Count == 0)
                {
                    valid = false;
                    messageService.PostErrorMessage("Dialog " + name + ": no root node, every node has a parent.");
                }
            }
            return valid;
        }

        /// <summary>Children lists name nodes by UUID: renames them after the UUIDs were remapped.</summary>
        private void RemapChildren(Dictionary<string, string> mapping)
        {
            List<string> children = new List<string>();
            foreach (IBaseNodeProperties properties in m_DialogNodes.Values)
            {
                children.Clear();
                properties.GetChildren(children);
                // The loop walks the copied list, so RemoveChild and AddChild on the same node do
                // not disturb it. Children that are unmapped, or mapped to themselves, are left
                // alone.
                foreach (string child in children)
                {
                    string newChild;
                    if (mapping.TryGetValue(child, out newChild) && newChild != child)
                    {
                        properties.RemoveChild(child);
                        properties.AddChild(newChild);
                    }
                }
            }
        }

        /// <summary>Re-keys the node map with the nodes' current UUIDs.</summary>
        private void UpdateDialogNodeMap(Dictionary<string, string> mapping)
        {
            // The map is rebuilt from each node's UUID property, so stale keys disappear; two
            // nodes that now share a UUID collapse to the last one enumerated.
            Dictionary<string, IBaseNodeProperties> nodes = new Dictionary<string, IBaseNodeProperties>();
            foreach (IBaseNodeProperties properties in m_DialogNodes.Values)
                nodes[properties.UUID] = properties;
            m_DialogNodes = nodes;
            // Ignore entries name their parent node by UUID, so they must follow the same mapping.
            UpdateIgnoreInvalidFlagChecks(mapping);
        }

        /// <summary>
        /// Merges the flag names of a set into a category-name to flag-name map; names repeated
        /// across calls are kept once.
        /// </summary>
        private static void AddFlagsFromSet(MFlagSet set, Dictionary<string, HashSet<string>> out_Flags)
        {
            foreach (KeyValuePair<IFlagInfo, List<IFlag>> category in set)
            {
                HashSet<string> names;
                if (!out_Flags.TryGetValue(category.Key.Name, out names))
                {
                    names = new HashSet<string>();
                    out_Flags[category.Key.Name] = names;
                }
                foreach (IFlag flag in category.Value)
                    names.Add(flag.Name);
            }
        }

        /// <summary>
        /// Siblings that check exactly the same flags can never be told apart by the game: each
        /// such group is one invalid combination (ignored when the parent, or the dialog for root
        /// nodes, lists it as ignored).
        /// </summary>
        private void CheckFlagCombinations(MDialogNode parent, List<MDialogNode> children, List<MInvalidFlagCombination> out_list)
        {
            // Only children with MDefaultDialogNodeProperties take part; other node kinds are
            // never compared.
            List<MDefaultDialogNodeProperties> checkedNodes = new List<MDefaultDialogNodeProperties>();
            foreach (MDialogNode child in children)
            {
                MDefaultDialogNodeProperties properties = child.Properties as MDefaultDialogNodeProperties;
                if (properties != null)
                    checkedNodes.Add(properties);
            }
            // At root level (parent null) the dialog-wide ignore list applies.
            List<MInvalidFlagCombination> ignored = parent != null ? parent.Properties.IgnoreInvalidFlagCombinations : m_IgnoreInvalidFlagCombinations;
            for (int i = 0; i < checkedNodes.Count; ++i)
            {
                // Flags are flattened across categories; a node that checks no flags never forms a
                // combination.
                List<IFlag> flags = AllFlags(checkedNodes[i].FlagsCheckedCollection.GetFlags());
                if (flags.Count == 0)
                    continue;
                for (int j = i + 1; j < checkedNodes.Count; ++j)
                {
                    List<IFlag> otherFlags = AllFlags(checkedNodes[j].FlagsCheckedCollection.GetFlags());
                    // Two siblings match when their flag counts are equal and each of node i's
                    // flags is in node j's, whatever the order: {X, Y} matches {Y, X}, but {X, Y}
                    // does not match {X}.
                    if (otherFlags.Count != flags.Count || !flags.TrueForAll(f => ContainsFlag(otherFlags, f)))
                        continue;
                    MInvalidFlagCombination combination = new MInvalidFlagCombination(this);
                    // The combination keeps a copy of node i's set, so later edits to the node do
                    // not change it.
                    combination.Flags = Module1.CopyFlagSet(checkedNodes[i].FlagsCheckedCollection.GetFlags());
                    // Root-level combinations use an empty parent UUID, the same value the
                    // dialog-wide ignore entries are compared against.
                    combination.ParentNodeUUID = parent != null ? parent.Properties.UUID : "";
                    combination.Ignore = false;
                    if (ignored != null)
                    {
                        foreach (MInvalidFlagCombination ignore in ignored)
                        {
                            // Marked as ignored when any entry for the same parent holds the same
                            // flags in any order.
                            if (ignore.ParentNodeUUID == combination.ParentNodeUUID && ignore.Flags != null && ignore.Flags.EqualsIgnoreOrder(combination.Flags))
                                combination.Ignore = true;
                        }
                    }
                    // Keeps an equal combination from being listed twice, for example when several
                    // parents are checked into one list.
                    if (!out_list.Contains(combination))
                        out_list.Add(combination);
                    // Node i is paired only with its first match; with three identical siblings,
                    // the third is reached when the outer loop gets to the second one.
                    break;
                }
            }
        }

        private static List<IFlag> AllFlags(MFlagSet set)
        {
            List<IFlag> flags = new List<IFlag>();
            foreach (List<IFlag> category in set.Values)
                flags.AddRange(category);
            return flags;
        }

        private void SetNativeSpeakers(List<MSpeakerList> speakers)
        {
            // A null list becomes empty, so the Count checks in AutoAssignSpeaker always work.
            m_SpeakerList = speakers ?? new List<MSpeakerList>();
        }

        /// <summary>
        /// Gives a node without a valid speaker the first speaker slot that is not the ignore list
        /// (the last slot when there are several).
        /// </summary>
        private void AutoAssignSpeaker(IBaseNodeProperties prop, int ignorelistIndex)
        {
            MDefaultDialogNodeProperties properties = prop as MDefaultDialogNodeProperties;
            // The narrator is a valid choice and is never replaced.
            if (properties == null || properties.Speaker == MDefaultDialogNodeProperties.NarratorSpeaker)
                return;
            // Out-of-range values and the ignore-list slot count as invalid. Example: with 3
            // slots, ignorelistIndex 0 and Speaker 5, the loop assigns 1. With no slots, or only
            // the ignore slot, Speaker stays unchanged.
            if (properties.Speaker < 0 || properties.Speaker >= m_SpeakerList.Count || properties.Speaker == ignorelistIndex)
            {
                for (int i = 0; i < m_SpeakerList.Count; ++i)
                {
                    if (i != ignorelistIndex)
                    {
                        properties.Speaker = i;
                        break;
                    }
                }
            }
        }
    }

    public static class MFlagSetExtensions
    {
        /// <summary>True when both sets hold the same categories with the same flags, in any order.</summary>
        public static bool EqualsIgnoreOrder(this MFlagSet set, MFlagSet other)
        {
            // Comparing counts first makes a set with an extra category unequal.
            if (other == null || set.Count != other.Count)
                return false;
            foreach (KeyValuePair<IFlagInfo, List<IFlag>> category in set)
            {
                List<IFlag> otherFlags;
                // Categories are matched by their IFlagInfo key, and the flag lists must have the
                // same length.
                if (!other.TryGetValue(category.Key, out otherFlags) || otherFlags.Count != category.Value.Count)
                    return false;
                foreach (IFlag flag in category.Value)
                {
                    // Flags match by Id and CheckValue only, not by name or by object identity.
                    if (!otherFlags.Exists(f => f.Id == flag.Id && f.CheckValue == flag.CheckValue))
                        return false;
                }
            }
            return true;
        }
    }
}
