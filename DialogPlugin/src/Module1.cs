using System.Collections.Generic;
using AlreRio;

/// <summary>
/// Helpers of this assembly that reach into the engine's dialog nodes (jump nodes) and copy flag
/// sets.
/// </summary>
internal static unsafe class Module1
{
    /// <summary>Copies a native jump node.</summary>
    internal static TelnoDor.DialogNode* CloneNode(TelnoDor.DialogNode* node)
    {
        return (TelnoDor.DialogNode*)LSDialogs.DialogNode.Clone((LSDialogs.DialogNode*)node);
    }

    /// <summary>The characters of an engine string.</summary>
    internal static sbyte* GetString(ls.FixedString* str)
    {
        return NativeDialogNode.GetString(str);
    }

    /// <summary>The UUID of a native node.</summary>
    internal static ls.FixedString* GetUUID(TelnoDor.DialogNode* node)
    {
        return &((LSDialogs.DialogNode*)node)->m_UUID;
    }

    /// <summary>The construction info (node kind) of a native node.</summary>
    internal static ls.FixedString* GetConstructionInfo(TelnoDor.DialogNode* node)
    {
        return &((LSDialogs.DialogNode*)node)->m_ConstructionInfo;
    }

    /// <summary>The UUID of the node a jump node jumps to.</summary>
    internal static ls.FixedString* GetJumpTarget(TelnoDor.JumpNode* node)
    {
        return &node->m_JumpTarget;
    }

    internal static TelnoDor.EJumpDestination GetJumpTargetPoint(TelnoDor.JumpNode* node)
    {
        return node->m_JumpTargetPoint;
    }

    internal static void SetJumpTargetPoint(TelnoDor.JumpNode* node, TelnoDor.EJumpDestination destination)
    {
        node->m_JumpTargetPoint = destination;
    }

    /// <summary>A copy of a flag set: the same categories with copied flag lists and flags.</summary>
    internal static MFlagSet CopyFlagSet(MFlagSet set)
    {
        MFlagSet copy = new MFlagSet();
        foreach (KeyValuePair<IFlagInfo, List<IFlag>> category in set)
        {
            List<IFlag> flags = new List<IFlag>();
            foreach (IFlag flag in category.Value)
                flags.Add((IFlag)flag.Clone());
            copy[category.Key] = flags;
        }
        return copy;
    }
}

namespace AlreRio
{
    /// <summary>
    /// Reads and writes the engine's native dialog node (LSDialogs.DialogNode).
    /// </summary>
    internal static unsafe class NativeDialogNode
    {
        private static ls.FixedString s_Empty;

        /// <summary>The engine's empty string: its data pointer is null.</summary>
        internal static ls.FixedString* EmptyFixedString
        {
            get
            {
                fixed (ls.FixedString* empty = &s_Empty)
                    return empty;
            }
        }

        internal static LSDialogs.DialogNode* Create(string uuid, string constructionInfo)
        {
            return LSDialogs.DialogNode.Create(uuid, constructionInfo);
        }

        internal static LSDialogs.DialogNode* Clone(LSDialogs.DialogNode* node)
        {
            return LSDialogs.DialogNode.Clone(node);
        }

        internal static ls.FixedString* GetUUID(LSDialogs.DialogNode* node)
        {
            return &node->m_UUID;
        }

        internal static ls.FixedString* GetConstructionInfo(LSDialogs.DialogNode* node)
        {
            return &node->m_ConstructionInfo;
        }

        internal static ulong GetLength(ls.FixedString* str)
        {
            if (str->mData == null)
                return 0;
            ulong length = 0;
            while (str->mData[length] != 0)
                ++length;
            return length;
        }

        internal static sbyte* GetString(ls.FixedString* str)
        {
            if (str->mData == null)
                str->mData = LSDialogs.DialogNode.AllocString("");
            return str->mData;
        }

        internal static bool IsOptional(LSDialogs.DialogNode* node) { return node->m_Optional != 0; }
        internal static void SetOptional(LSDialogs.DialogNode* node, bool value) { node->m_Optional = value ? (byte)1 : (byte)0; }
        internal static bool IsExclusive(LSDialogs.DialogNode* node) { return node->m_Exclusive != 0; }
        internal static void SetExclusive(LSDialogs.DialogNode* node, bool value) { node->m_Exclusive = value ? (byte)1 : (byte)0; }
        internal static bool IsEndNode(LSDialogs.DialogNode* node) { return node->m_EndNode != 0; }
        internal static void SetEndNode(LSDialogs.DialogNode* node, bool value) { node->m_EndNode = value ? (byte)1 : (byte)0; }
        internal static bool IsShowOnlyOnce(LSDialogs.DialogNode* node) { return node->m_ShowOnlyOnce != 0; }
        internal static void SetShowOnlyOnce(LSDialogs.DialogNode* node, bool value) { node->m_ShowOnlyOnce = value ? (byte)1 : (byte)0; }
    }
}
