// Stand-in for the engine's keyword dialog types (eoc namespace): plain native blocks that the
// keyword editor reads through fields and through the byte offsets its own files name
// (node name at 0x50, node source at 0x68). What the engine keeps in its own containers (the
// nodes of a dialog, the texts of a node, the lines of a text) is kept in tables beside the
// blocks. A dialog is read from and written to its .lsx file (save / region / node / attribute /
// children, as the editor's other .lsx writers lay it out).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

namespace eoc
{
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct KeywordDialog
    {
        public bool AutoImport;
        public bool IsVoiced;
        public bool PlayGreeting;

        private static readonly Dictionary<IntPtr, DialogData> s_Data = new Dictionary<IntPtr, DialogData>();

        private class DialogData
        {
            public string UUID = Guid.NewGuid().ToString();
            public readonly List<IntPtr> Nodes = new List<IntPtr>();
            public readonly List<string> OwnerNames = new List<string>();
        }

        private static DialogData Data(KeywordDialog* dialog)
        {
            DialogData data;
            if (!s_Data.TryGetValue((IntPtr)dialog, out data))
            {
                data = new DialogData();
                s_Data[(IntPtr)dialog] = data;
            }
            return data;
        }

        /// <summary>Constructs an empty dialog in place, in memory its owner allocated.</summary>
        public static KeywordDialog* Ctor(KeywordDialog* dialog)
        {
            *dialog = default(KeywordDialog);
            s_Data[(IntPtr)dialog] = new DialogData();
            return dialog;
        }

        /// <summary>Releases what the dialog holds; the block itself is freed by its owner.</summary>
        public void Destroy()
        {
            fixed (KeywordDialog* self = &this)
            {
                Clear(self);
                s_Data.Remove((IntPtr)self);
            }
        }

        private static void Clear(KeywordDialog* dialog)
        {
            foreach (IntPtr node in Data(dialog).Nodes)
                KeywordNode.Free((KeywordNode*)node);
            Data(dialog).Nodes.Clear();
            Data(dialog).OwnerNames.Clear();
            dialog->AutoImport = false;
            dialog->IsVoiced = false;
            dialog->PlayGreeting = false;
        }

        public static string GetUUID(KeywordDialog* dialog) { return Data(dialog).UUID; }
        public static void SetUUID(KeywordDialog* dialog, string uuid) { Data(dialog).UUID = uuid ?? ""; }

        /// <summary>The speaker names of the dialog's owners, one entry per owner.</summary>
        public static List<string> GetOwnerNames(KeywordDialog* dialog) { return Data(dialog).OwnerNames; }

        public static int GetNodeCount(KeywordDialog* dialog) { return Data(dialog).Nodes.Count; }

        public static KeywordNode* GetNode(KeywordDialog* dialog, int index) { return (KeywordNode*)Data(dialog).Nodes[index]; }

        public static int IndexOfNode(KeywordDialog* dialog, KeywordNode* node) { return Data(dialog).Nodes.IndexOf((IntPtr)node); }

        /// <summary>The node with the given name; null when the dialog has none.</summary>
        public static KeywordNode* FindNode(KeywordDialog* dialog, string name)
        {
            foreach (IntPtr node in Data(dialog).Nodes)
            {
                if (KeywordNode.GetName((KeywordNode*)node) == name)
                    return (KeywordNode*)node;
            }
            return null;
        }

        /// <summary>Adds an empty node (no texts, owner -1) at the end.</summary>
        public static KeywordNode* AddNode(KeywordDialog* dialog, string name)
        {
            KeywordNode* node = KeywordNode.Alloc(name);
            Data(dialog).Nodes.Add((IntPtr)node);
            return node;
        }

        /// <summary>Adds a copy of a node (of this or another dialog) at the end.</summary>
        public static KeywordNode* AddCopy(KeywordDialog* dialog, KeywordNode* source)
        {
            KeywordNode* node = KeywordNode.Clone(source);
            Data(dialog).Nodes.Add((IntPtr)node);
            return node;
        }

        public static void RemoveNode(KeywordDialog* dialog, KeywordNode* node)
        {
            if (Data(dialog).Nodes.Remove((IntPtr)node))
                KeywordNode.Free(node);
        }

        public static void MoveNode(KeywordDialog* dialog, int from, int to)
        {
            List<IntPtr> nodes = Data(dialog).Nodes;
            IntPtr node = nodes[from];
            nodes.RemoveAt(from);
            nodes.Insert(to, node);
        }

        /// <summary>Replaces the dialog's content with the file's; false when it can't be read.</summary>
        public static bool Load(KeywordDialog* dialog, string path)
        {
            XmlDocument document = new XmlDocument();
            try
            {
                document.Load(path);
            }
            catch (Exception e) when (e is System.IO.IOException || e is XmlException || e is UnauthorizedAccessException)
            {
                return false;
            }
            XmlElement root = document.SelectSingleNode("/save/region[@id='KeywordDialog']/node[@id='root']") as XmlElement;
            if (root == null)
                return false;
            Clear(dialog);
            Data(dialog).UUID = Attribute(root, "UUID");
            dialog->AutoImport = Attribute(root, "AutoImport") == "True";
            dialog->IsVoiced = Attribute(root, "IsVoiced") == "True";
            dialog->PlayGreeting = Attribute(root, "PlayGreeting") == "True";
            foreach (XmlElement owner in root.SelectNodes("children/node[@id='Owner']"))
                Data(dialog).OwnerNames.Add(Attribute(owner, "Names"));
            foreach (XmlElement element in root.SelectNodes("children/node[@id='KeywordNode']"))
            {
                KeywordNode* node = AddNode(dialog, Attribute(element, "Name"));
                node->ShowAtStart = Attribute(element, "ShowAtStart") == "True";
                node->IsLastKeyword = Attribute(element, "IsLastKeyword") == "True";
                int owner;
                node->Owner = int.TryParse(Attribute(element, "Owner"), out owner) ? owner : -1;
                KeywordNode.SetDisplayedText(node, Attribute(element, "DisplayedText"));
                KeywordNode.SetConditions(node, Attribute(element, "Conditions"));
                KeywordNode.SetActions(node, Attribute(element, "Actions"));
                KeywordNode.SetAiPersonas(node, Attribute(element, "AiPersonas"));
                foreach (XmlElement textElement in element.SelectNodes("children/node[@id='KeywordText']"))
                {
                    List<string> lines = KeywordText.GetLines(KeywordNode.AddText(node));
                    foreach (XmlElement line in textElement.SelectNodes("attribute[@id='Line']"))
                        lines.Add(line.GetAttribute("value"));
                }
            }
            return true;
        }

        public static bool Save(KeywordDialog* dialog, string path)
        {
            XmlDocument document = new XmlDocument();
            XmlElement save = document.CreateElement("save");
            document.AppendChild(save);
            XmlElement region = document.CreateElement("region");
            region.SetAttribute("id", "KeywordDialog");
            save.AppendChild(region);
            XmlElement root = Node(region, "root");
            AddAttribute(root, "UUID", Data(dialog).UUID);
            AddAttribute(root, "AutoImport", dialog->AutoImport.ToString());
            AddAttribute(root, "IsVoiced", dialog->IsVoiced.ToString());
            AddAttribute(root, "PlayGreeting", dialog->PlayGreeting.ToString());
            XmlElement children = document.CreateElement("children");
            root.AppendChild(children);
            foreach (string names in Data(dialog).OwnerNames)
                AddAttribute(Node(children, "Owner"), "Names", names);
            foreach (IntPtr pointer in Data(dialog).Nodes)
            {
                KeywordNode* node = (KeywordNode*)pointer;
                XmlElement element = Node(children, "KeywordNode");
                AddAttribute(element, "Name", KeywordNode.GetName(node));
                AddAttribute(element, "ShowAtStart", node->ShowAtStart.ToString());
                AddAttribute(element, "IsLastKeyword", node->IsLastKeyword.ToString());
                AddAttribute(element, "Owner", node->Owner.ToString());
                AddAttribute(element, "DisplayedText", KeywordNode.GetDisplayedText(node));
                AddAttribute(element, "Conditions", KeywordNode.GetConditions(node));
                AddAttribute(element, "Actions", KeywordNode.GetActions(node));
                AddAttribute(element, "AiPersonas", KeywordNode.GetAiPersonas(node));
                XmlElement texts = document.CreateElement("children");
                element.AppendChild(texts);
                for (int i = 0; i < KeywordNode.GetTextCount(node); ++i)
                {
                    XmlElement text = Node(texts, "KeywordText");
                    foreach (string line in KeywordText.GetLines(KeywordNode.GetText(node, i)))
                        AddAttribute(text, "Line", line);
                }
            }
            try
            {
                string folder = System.IO.Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(folder))
                    System.IO.Directory.CreateDirectory(folder);
                document.Save(path);
                return true;
            }
            catch (Exception e) when (e is System.IO.IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        private static XmlElement Node(XmlElement parent, string id)
        {
            XmlElement node = parent.OwnerDocument.CreateElement("node");
            node.SetAttribute("id", id);
            parent.AppendChild(node);
            return node;
        }

        private static void AddAttribute(XmlElement node, string id, string value)
        {
            XmlElement attribute = node.OwnerDocument.CreateElement("attribute");
            attribute.SetAttribute("id", id);
            attribute.SetAttribute("value", value ?? "");
            node.AppendChild(attribute);
        }

        private static string Attribute(XmlElement node, string id)
        {
            XmlElement attribute = node.SelectSingleNode("attribute[@id='" + id + "']") as XmlElement;
            return attribute != null ? attribute.GetAttribute("value") : "";
        }
    }

    /// <summary>One text of a node: its lines.</summary>
    public unsafe struct KeywordText
    {
        private int m_Unused;

        private static readonly Dictionary<IntPtr, List<string>> s_Lines = new Dictionary<IntPtr, List<string>>();

        internal static KeywordText* Alloc()
        {
            KeywordText* text = (KeywordText*)Marshal.AllocHGlobal(sizeof(KeywordText));
            *text = default(KeywordText);
            s_Lines[(IntPtr)text] = new List<string>();
            return text;
        }

        internal static void Free(KeywordText* text)
        {
            s_Lines.Remove((IntPtr)text);
            Marshal.FreeHGlobal((IntPtr)text);
        }

        /// <summary>The text's lines, changed in place.</summary>
        public static List<string> GetLines(KeywordText* text)
        {
            return s_Lines[(IntPtr)text];
        }
    }

    [StructLayout(LayoutKind.Explicit, Size = 112)]
    public unsafe struct KeywordNode
    {
        [FieldOffset(0)] public bool ShowAtStart;
        [FieldOffset(1)] public bool IsLastKeyword;
        [FieldOffset(4)] public int Owner;
        [FieldOffset(0x50)] public ls.FixedString Name;
        [FieldOffset(0x68)] public ENodeSource Source;

        /// <summary>Where a node comes from; read as an int at offset 0x68 of the native node.</summary>
        public enum ENodeSource
        {
        }

        private class NodeData
        {
            public string DisplayedText = "";
            public string Conditions = "";
            public string Actions = "";
            public string AiPersonas = "";
            public readonly List<IntPtr> Texts = new List<IntPtr>();
        }

        private static readonly Dictionary<IntPtr, NodeData> s_Data = new Dictionary<IntPtr, NodeData>();

        private static NodeData Data(KeywordNode* node) { return s_Data[(IntPtr)node]; }

        internal static KeywordNode* Alloc(string name)
        {
            KeywordNode* node = (KeywordNode*)Marshal.AllocHGlobal(sizeof(KeywordNode));
            *node = default(KeywordNode);
            node->Owner = -1;
            node->Name.Set(name ?? "");
            s_Data[(IntPtr)node] = new NodeData();
            return node;
        }

        internal static KeywordNode* Clone(KeywordNode* source)
        {
            KeywordNode* node = Alloc(GetName(source));
            node->ShowAtStart = source->ShowAtStart;
            node->IsLastKeyword = source->IsLastKeyword;
            node->Owner = source->Owner;
            node->Source = source->Source;
            NodeData from = Data(source), to = Data(node);
            to.DisplayedText = from.DisplayedText;
            to.Conditions = from.Conditions;
            to.Actions = from.Actions;
            to.AiPersonas = from.AiPersonas;
            foreach (IntPtr text in from.Texts)
                KeywordText.GetLines(AddText(node)).AddRange(KeywordText.GetLines((KeywordText*)text));
            return node;
        }

        internal static void Free(KeywordNode* node)
        {
            foreach (IntPtr text in Data(node).Texts)
                KeywordText.Free((KeywordText*)text);
            s_Data.Remove((IntPtr)node);
            Marshal.FreeHGlobal((IntPtr)node);
        }

        public static string GetName(KeywordNode* node) { return new string(node->Name.Data); }
        public static void SetName(KeywordNode* node, string name) { node->Name.Set(name ?? ""); }
        public static string GetDisplayedText(KeywordNode* node) { return Data(node).DisplayedText; }
        public static void SetDisplayedText(KeywordNode* node, string text) { Data(node).DisplayedText = text ?? ""; }
        public static string GetConditions(KeywordNode* node) { return Data(node).Conditions; }
        public static void SetConditions(KeywordNode* node, string conditions) { Data(node).Conditions = conditions ?? ""; }
        public static string GetActions(KeywordNode* node) { return Data(node).Actions; }
        public static void SetActions(KeywordNode* node, string actions) { Data(node).Actions = actions ?? ""; }
        public static string GetAiPersonas(KeywordNode* node) { return Data(node).AiPersonas; }
        public static void SetAiPersonas(KeywordNode* node, string personas) { Data(node).AiPersonas = personas ?? ""; }

        public static int GetTextCount(KeywordNode* node) { return Data(node).Texts.Count; }
        public static KeywordText* GetText(KeywordNode* node, int index) { return (KeywordText*)Data(node).Texts[index]; }
        public static int IndexOfText(KeywordNode* node, KeywordText* text) { return Data(node).Texts.IndexOf((IntPtr)text); }

        /// <summary>Adds an empty text at the end.</summary>
        public static KeywordText* AddText(KeywordNode* node)
        {
            KeywordText* text = KeywordText.Alloc();
            Data(node).Texts.Add((IntPtr)text);
            return text;
        }

        public static void RemoveText(KeywordNode* node, KeywordText* text)
        {
            if (Data(node).Texts.Remove((IntPtr)text))
                KeywordText.Free(text);
        }

        public static void MoveText(KeywordNode* node, int from, int to)
        {
            List<IntPtr> texts = Data(node).Texts;
            IntPtr text = texts[from];
            texts.RemoveAt(from);
            texts.Insert(to, text);
        }
    }
}
