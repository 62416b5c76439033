/*
 * Models the dialog runtime as blocks of unmanaged memory from Marshal.AllocHGlobal, with the data
 * the editor sets on them kept either inside the block or in static dictionaries keyed by the
 * block's address. A node block is NodeSize bytes, zeroed when created, so the same pointer can be
 * read as a GreetingNode or a TelnoDor.JumpNode; whether it is a jump node is decided by its
 * construction info. UUIDs, construction info and node texts are copied into unmanaged memory as
 * strings. Child links, dialog properties and dialog node lists live in the side tables, and the
 * Children and Data lookups create an empty entry for a pointer they have not seen. Save and Load
 * handle the same fields in the same order. Load reads the trailing raw bytes and game data only
 * when the stream still has bytes left.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

// Stand-in for the engine's dialog runtime (namespace LSDialogs): the native dialog, its nodes and
// running instances. It keeps what the editor stores in it (strings, flags, node lists) in
// unmanaged memory or a managed side table keyed by the native pointer; it runs no game logic.
namespace LSDialogs
{
    /// <summary>A native string handed back to the editor (a SWIG-style wrapper).</summary>
    public class NativeString
    {
        private readonly string m_Value;

        public NativeString(string value)
        {
            m_Value = value ?? "";
        }

        public NativeString GetswigCPtr()
        {
            return this;
        }

        public string str()
        {
            return m_Value;
        }
    }

    public unsafe struct DialogNode
    {
        public ls.FixedString m_UUID;
        public ls.FixedString m_ConstructionInfo;
        public byte m_Optional;
        public byte m_Exclusive;
        public byte m_EndNode;
        public byte m_ShowOnlyOnce;
        public byte m_Stub;
        public int m_Speaker;
        public int m_AddressedSpeaker;
        public int m_TransitionMode;
        public float m_WaitTime;
        public int m_Owner;

        public static sbyte* AllocString(string value)
        {
            return (sbyte*)Marshal.StringToHGlobalAnsi(value ?? "");
        }

        /// <summary>Room for the largest node kind, so any node can be read as its kind.</summary>
        public const int NodeSize = 256;

        public static DialogNode* Create(string uuid, string constructionInfo)
        {
            DialogNode* node = (DialogNode*)Marshal.AllocHGlobal(NodeSize);
            for (int i = 0; i < NodeSize; ++i)
                ((byte*)node)[i] = 0;
            node->m_UUID.mData = AllocString(uuid);
            node->m_ConstructionInfo.mData = AllocString(constructionInfo);
            return node;
        }

        /// <summary>Copies a node; the copy gets the same UUID, as the engine's copy does.</summary>
        public static DialogNode* Clone(DialogNode* src)
        {
            DialogNode* node = Create("", "");
            CopyTo(src, node);
            return node;
        }

        /// <summary>Copies a node's fields, child links and game data onto another node.</summary>
        public static void CopyTo(DialogNode* src, DialogNode* dst)
        {
            for (int i = 0; i < NodeSize; ++i)
                ((byte*)dst)[i] = ((byte*)src)[i];
            Children(dst).Clear();
            Children(dst).AddRange(Children(src));
            eoc.DialogGameData.Copy(src, dst);
        }

        public static void SetUUID(DialogNode* node, string uuid)
        {
            node->m_UUID.mData = AllocString(uuid);
        }

        // child links (by UUID), kept beside the node
        private static readonly Dictionary<IntPtr, List<string>> s_Children = new Dictionary<IntPtr, List<string>>();

        public static List<string> Children(DialogNode* node)
        {
            List<string> children;
            if (!s_Children.TryGetValue((IntPtr)node, out children))
            {
                children = new List<string>();
                s_Children[(IntPtr)node] = children;
            }
            return children;
        }

        /// <summary>Copies a node with its texts and child links into bytes (clipboard, undo).</summary>
        public static byte[] Save(DialogNode* node)
        {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream))
            {
                writer.Write(Str(node->m_UUID.mData));
                writer.Write(Str(node->m_ConstructionInfo.mData));
                writer.Write(node->m_Optional);
                writer.Write(node->m_Exclusive);
                writer.Write(node->m_EndNode);
                writer.Write(node->m_ShowOnlyOnce);
                writer.Write(node->m_Stub);
                writer.Write(node->m_Speaker);
                writer.Write(node->m_AddressedSpeaker);
                writer.Write(node->m_TransitionMode);
                writer.Write(node->m_WaitTime);
                writer.Write(node->m_Owner);
                // a jump node keeps its target where the other kinds keep their texts
                if (IsJump(node))
                {
                    TelnoDor.JumpNode* jump = (TelnoDor.JumpNode*)node;
                    writer.Write(Str(jump->m_JumpTarget.mData));
                    writer.Write((int)jump->m_JumpTargetPoint);
                }
                else
                {
                    GreetingNode* texts = (GreetingNode*)node;
                    writer.Write(texts->m_Text.ToString());
                    writer.Write(texts->m_RevisitText.ToString());
                }
                List<string> children = Children(node);
                writer.Write(children.Count);
                foreach (string child in children)
                    writer.Write(child);
                // the plain fields a game's own node kind keeps after the texts
                for (int i = sizeof(GreetingNode); i < NodeSize; ++i)
                    writer.Write(((byte*)node)[i]);
                eoc.DialogGameData.Write(writer, node);
                writer.Flush();
                return stream.ToArray();
            }
        }

        public static DialogNode* Load(byte[] data)
        {
            using (System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
            {
                DialogNode* node = Create(reader.ReadString(), reader.ReadString());
                node->m_Optional = reader.ReadByte();
                node->m_Exclusive = reader.ReadByte();
                node->m_EndNode = reader.ReadByte();
                node->m_ShowOnlyOnce = reader.ReadByte();
                node->m_Stub = reader.ReadByte();
                node->m_Speaker = reader.ReadInt32();
                node->m_AddressedSpeaker = reader.ReadInt32();
                node->m_TransitionMode = reader.ReadInt32();
                node->m_WaitTime = reader.ReadSingle();
                node->m_Owner = reader.ReadInt32();
                if (IsJump(node))
                {
                    TelnoDor.JumpNode* jump = (TelnoDor.JumpNode*)node;
                    jump->m_JumpTarget.mData = AllocString(reader.ReadString());
                    jump->m_JumpTargetPoint = (TelnoDor.EJumpDestination)reader.ReadInt32();
                }
                else
                {
                    GreetingNode* texts = (GreetingNode*)node;
                    texts->m_Text.Assign(reader.ReadString());
                    texts->m_RevisitText.Assign(reader.ReadString());
                }
                int count = reader.ReadInt32();
                for (int i = 0; i < count; ++i)
                    Children(node).Add(reader.ReadString());
                if (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    for (int i = sizeof(GreetingNode); i < NodeSize; ++i)
                        ((byte*)node)[i] = reader.ReadByte();
                    eoc.DialogGameData.Read(reader, node);
                }
                return node;
            }
        }

        /// <summary>The construction info of the jump node kind (TelnoDor.JumpNode).</summary>
        public const string JumpKind = "Jump";

        private static bool IsJump(DialogNode* node)
        {
            return Str(node->m_ConstructionInfo.mData) == JumpKind;
        }

        private static string Str(sbyte* value)
        {
            return value != null ? new string(value) : "";
        }
    }

    /// <summary>A node text as the engine stores it (a small-string union holding wide characters).</summary>
    public unsafe struct DialogText
    {
        public TextUnion u;

        public void Assign(string value)
        {
            u.m_Small.m_raw = (char*)Marshal.StringToHGlobalUni(value ?? "");
        }

        public override string ToString()
        {
            return u.m_Small.m_raw != null ? new string(u.m_Small.m_raw) : "";
        }
    }

    public struct TextUnion
    {
        public TextSmall m_Small;
    }

    public unsafe struct TextSmall
    {
        public char* m_raw;
    }

    public struct SimpleTextNode
    {
        public DialogNode m_Base;
        public DialogText m_Text;
    }

    public struct GreetingNode
    {
        public DialogNode m_Base;
        public DialogText m_Text;
        public DialogText m_RevisitText;
    }

    public struct FlagDescription
    {
        private int m_Id;
    }

    public unsafe struct DialogManager
    {
        private int m_Id;

        /// <summary>The dialog variables and script flags the game declares (none in the stand-in unless added).</summary>
        public static readonly System.Collections.Generic.List<string> DialogVars = new System.Collections.Generic.List<string>();
        public static readonly System.Collections.Generic.List<string> ScriptFlags = new System.Collections.Generic.List<string>();

        public void GetDialogVars(ls.StringList* out_DialogVars)
        {
            ls.StringList.Items(out_DialogVars).AddRange(DialogVars);
        }

        public void GetScriptFlags(ls.StringList* out_Flags)
        {
            ls.StringList.Items(out_Flags).AddRange(ScriptFlags);
        }
    }

    public unsafe struct TemplateManager
    {
        private int m_Id;

        public static TemplateManager* Create()
        {
            return (TemplateManager*)Marshal.AllocHGlobal(sizeof(TemplateManager));
        }

        public static void Destroy(TemplateManager* manager)
        {
            Marshal.FreeHGlobal((IntPtr)manager);
        }
    }

    public unsafe struct Dialog
    {
        private static readonly Dictionary<IntPtr, DialogData> s_Data = new Dictionary<IntPtr, DialogData>();

        private class DialogData
        {
            public string UUID = "";
            public string Category = "";
            public string FilePath = "";
            public bool Automated;
            public readonly List<IntPtr> Nodes = new List<IntPtr>();
        }

        private int m_Id;

        private static DialogData Data(Dialog* dialog)
        {
            DialogData data;
            if (!s_Data.TryGetValue((IntPtr)dialog, out data))
            {
                data = new DialogData();
                s_Data[(IntPtr)dialog] = data;
            }
            return data;
        }

        public static Dialog* Create(string uuid, string category)
        {
            Dialog* dialog = (Dialog*)Marshal.AllocHGlobal(sizeof(Dialog));
            *dialog = default(Dialog);
            Data(dialog).UUID = uuid ?? "";
            Data(dialog).Category = category ?? "";
            return dialog;
        }

        public static void Destroy(Dialog* dialog)
        {
            s_Data.Remove((IntPtr)dialog);
            Marshal.FreeHGlobal((IntPtr)dialog);
        }

        public static NativeString GetUUID(Dialog* dialog) { return new NativeString(Data(dialog).UUID); }
        public static void SetUUID(Dialog* dialog, string uuid) { Data(dialog).UUID = uuid ?? ""; }
        public static NativeString GetCategory(Dialog* dialog) { return new NativeString(Data(dialog).Category); }
        public static void SetCategory(Dialog* dialog, string category) { Data(dialog).Category = category ?? ""; }
        public static NativeString GetFilePath(Dialog* dialog) { return new NativeString(Data(dialog).FilePath); }
        public static void SetFilePath(Dialog* dialog, string path) { Data(dialog).FilePath = path ?? ""; }
        public static bool IsAutomated(Dialog* dialog) { return Data(dialog).Automated; }
        public static void SetAutomated(Dialog* dialog, bool automated) { Data(dialog).Automated = automated; }

        public static void AddNode(Dialog* dialog, DialogNode* node)
        {
            if (node != null && !Data(dialog).Nodes.Contains((IntPtr)node))
                Data(dialog).Nodes.Add((IntPtr)node);
        }

        public static void RemoveNode(Dialog* dialog, DialogNode* node)
        {
            Data(dialog).Nodes.Remove((IntPtr)node);
        }

        /// <summary>The dialog holding a node; null when no dialog holds it.</summary>
        public static Dialog* FindDialogOf(DialogNode* node)
        {
            foreach (KeyValuePair<IntPtr, DialogData> pair in s_Data)
            {
                if (pair.Value.Nodes.Contains((IntPtr)node))
                    return (Dialog*)pair.Key;
            }
            return null;
        }

        public static int GetNumNodes(Dialog* dialog)
        {
            return Data(dialog).Nodes.Count;
        }
    }

    /// <summary>A running dialog. The engine's dialog manager advances it; the stand-in only keeps its state.</summary>
    public unsafe struct DialogInstance
    {
        private static uint s_NextId = 1;

        public uint Id;
        public Dialog* m_Dialog;
        public byte m_Paused;
        public byte m_Playing;
        public byte m_Ended;

        public uint GetUid()
        {
            return Id;
        }

        public static DialogInstance* Create(Dialog* dialog)
        {
            DialogInstance* inst = (DialogInstance*)Marshal.AllocHGlobal(sizeof(DialogInstance));
            *inst = default(DialogInstance);
            inst->Id = s_NextId++;
            inst->m_Dialog = dialog;
            // a new instance waits, paused, until it is started
            inst->m_Paused = 1;
            return inst;
        }

        public static void Destroy(DialogInstance* inst)
        {
            Marshal.FreeHGlobal((IntPtr)inst);
        }
    }
}
