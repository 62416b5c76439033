/*
 * Implements the tag-selected node kinds (answer, question, greeting) and the Jump node, along
 * with the shared code that builds them. The tagged kinds share MBaseTaggedNodeProperties, which
 * stores tagged texts, shows them in the property grid, adds them to structure checks and text
 * search, and serializes them as one byte blob through TaggedTextSerializer. Each kind owns a
 * static construction info whose CreateInstance makes the properties, the native node and the
 * connectors through DialogNodeBuilder, then joins property changes for undo. A new Jump is
 * finished only after the user picks its target in the graph.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;
using NodeGraph;
using VisualHint.SmartPropertyGrid;

namespace AlreRio
{
    /// <summary>
    /// Properties of the tagged nodes (answer, question, greeting): besides the default node
    /// properties they hold tagged texts, each a list of text lines with the tag rule that selects it.
    /// </summary>
    [Serializable]
    public class MBaseTaggedNodeProperties : MDefaultDialogNodeProperties
    {
        /// <summary>
        /// Never null, because both constructors and the setter always supply a list.
        /// </summary>
        protected List<MTaggedText> m_TaggedTexts;
        /// <summary>
        /// Built on demand and not serialized; the TaggedTexts setter keeps it in step with
        /// m_TaggedTexts.
        /// </summary>
        [NonSerialized]
        private MTaggedTextCollection m_TaggedTextCollection;

        public MBaseTaggedNodeProperties(MDialog parent, bool loadedFromSerializedState)
            : base(parent, loadedFromSerializedState)
        {
            m_TaggedTexts = new List<MTaggedText>();
        }

        protected MBaseTaggedNodeProperties(MBaseTaggedNodeProperties src)
            : base(src)
        {
            m_TaggedTexts = new List<MTaggedText>();
            // Each text is copied, so a cloned node can be edited without changing its source.
            foreach (MTaggedText text in src.m_TaggedTexts)
                m_TaggedTexts.Add(new MTaggedText(text));
        }

        protected MBaseTaggedNodeProperties(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Tagged texts travel as one byte array under "TaggedTexts", in the layout
            // TaggedTextSerializer writes.
            m_TaggedTexts = TaggedTextSerializer.Read((byte[])info.GetValue("TaggedTexts", typeof(byte[])));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("TaggedTexts", TaggedTextSerializer.Write(m_TaggedTexts));
        }

        public override object Clone()
        {
            return new MBaseTaggedNodeProperties(this);
        }

        [Browsable(false)]
        public override string Tags
        {
            get
            {
                // SortedSet drops repeats and orders the tags, so texts using Elf, Dwarf and Elf
                // give "Dwarf,Elf".
                SortedSet<string> tags = new SortedSet<string>();
                foreach (MTaggedText text in m_TaggedTexts)
                    tags.UnionWith(text.ReferencedTags);
                return string.Join(",", tags);
            }
        }

        [Browsable(false)]
        public List<MTaggedText> TaggedTexts
        {
            get { return m_TaggedTexts; }
            set
            {
                // The change is raised before the field is replaced, carrying the old and new
                // lists; a null value is stored as an empty list.
                raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("TaggedTexts", m_TaggedTexts, value));
                m_TaggedTexts = value ?? new List<MTaggedText>();
                // An existing grid collection is refreshed, so the property grid shows the new
                // texts.
                if (m_TaggedTextCollection != null)
                    m_TaggedTextCollection.UpdateTexts(m_TaggedTexts);
            }
        }

        [SortedCategory("Node Properties", 10)]
        [DisplayName("Tagged Texts")]
        [Description("The texts of this node, each with the tag rule that selects it.")]
        public MTaggedTextCollection TaggedTextCollection
        {
            get
            {
                if (m_TaggedTextCollection == null)
                {
                    // Created on first access and filled from the current texts.
                    m_TaggedTextCollection = new MTaggedTextCollection(this);
                    m_TaggedTextCollection.CreateTexts();
                }
                return m_TaggedTextCollection;
            }
        }

        public override string EvaluateStructure()
        {
            // Base messages come first, and each text's messages are appended with ';' only when
            // something is already there, so the result never starts with a separator.
            string messages = base.EvaluateStructure() ?? "";
            // One conversion context for the parent dialog serves all texts.
            MDialogConversionContext context = new MDialogConversionContext(ParentDialog);
            foreach (MTaggedText text in m_TaggedTexts)
            {
                string textMessages = text.EvaluateStructure(context);
                if (!string.IsNullOrEmpty(textMessages))
                    messages += (messages.Length > 0 ? ";" : "") + textMessages;
            }
            return messages;
        }

        protected override bool MatchText(ESearchProperty searchLocations, bool matchCase, string searchString, List<string> out_results)
        {
            bool found = false;
            // Every line of every text is tried, and |= keeps going after a hit, so all matching
            // lines add their results.
            foreach (MTaggedText text in m_TaggedTexts)
                foreach (MTaggedTextLine line in text.TextLines ?? new List<MTaggedTextLine>())
                    found |= MatchProperty(searchLocations, ESearchProperty.ESP_TEXT, "Text", line.Text, matchCase, searchString, out_results);
            // Tags are tried only when the ESP_TAGS bit is set in the requested locations.
            if ((searchLocations & ESearchProperty.ESP_TAGS) != 0)
            {
                foreach (MTaggedText text in m_TaggedTexts)
                    foreach (string tag in text.ReferencedTags)
                        found |= MatchProperty(searchLocations, ESearchProperty.ESP_TAGS, "Tag", tag, matchCase, searchString, out_results);
            }
            return found;
        }
    }

    /// <summary>Writes tagged texts (lines and tag rules) to bytes and back (copy/paste of nodes).</summary>
    internal static class TaggedTextSerializer
    {
        public static byte[] Write(List<MTaggedText> texts)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                // Layout: the text count, then for each text its line count, each line as text,
                // stub flag and string handle, and then its rule; Read consumes exactly this
                // order.
                writer.Write(texts.Count);
                foreach (MTaggedText text in texts)
                {
                    List<MTaggedTextLine> lines = text.TextLines ?? new List<MTaggedTextLine>();
                    writer.Write(lines.Count);
                    foreach (MTaggedTextLine line in lines)
                    {
                        // Null strings are written as "", so they read back as empty strings, not
                        // null.
                        writer.Write(line.Text ?? "");
                        writer.Write(line.Stub);
                        writer.Write(line.StringHandle ?? "");
                    }
                    WriteRule(writer, text.Rule);
                }
                // Flushed before ToArray, so everything written is in the stream.
                writer.Flush();
                return stream.ToArray();
            }
        }

        public static List<MTaggedText> Read(byte[] data)
        {
            List<MTaggedText> texts = new List<MTaggedText>();
            using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; ++i)
                {
                    MTaggedText text = new MTaggedText();
                    // Line lists are always created, so read texts never have null TextLines.
                    text.TextLines = new List<MTaggedTextLine>();
                    int lines = reader.ReadInt32();
                    for (int l = 0; l < lines; ++l)
                    {
                        MTaggedTextLine line = new MTaggedTextLine();
                        line.Text = reader.ReadString();
                        line.Stub = reader.ReadBoolean();
                        line.StringHandle = reader.ReadString();
                        text.TextLines.Add(line);
                    }
                    text.Rule = ReadRule(reader);
                    texts.Add(text);
                }
            }
            return texts;
        }

        private static void WriteRule(BinaryWriter writer, MRuleNode rule)
        {
            // Every rule starts with a kind (0 none, 1 inner node, 2 leaf), and every rule that
            // exists then writes its leaf combiner.
            writer.Write(rule == null ? 0 : rule.IsLeaf ? 2 : 1);
            if (rule == null)
                return;
            writer.Write((int)rule.LeafCombiner);
            MRuleLeaf leaf = rule as MRuleLeaf;
            if (leaf != null)
            {
                // A leaf writes its speaker, its tag combiner and only the text of each tag; on
                // reading, AddTag rebuilds the tags from those strings.
                writer.Write(leaf.Speaker);
                writer.Write((int)leaf.TagCombiner);
                writer.Write(leaf.Tags.Count);
                foreach (MTag tag in leaf.Tags)
                    writer.Write(tag.Tag ?? "");
                return;
            }
            // Inner nodes write their kids recursively, depth first, and a null kid list counts as
            // empty. A node with two leaf kids writes 1, its combiner, 2, then each leaf in turn.
            List<MRuleNode> kids = rule.Kids ?? new List<MRuleNode>();
            writer.Write(kids.Count);
            foreach (MRuleNode kid in kids)
                WriteRule(writer, kid);
        }

        private static MRuleNode ReadRule(BinaryReader reader)
        {
            // Mirrors WriteRule: kind 0 gives null, kind 2 a leaf, and any other kind an inner
            // node.
            int kind = reader.ReadInt32();
            if (kind == 0)
                return null;
            ERuleLeafCombiner combiner = (ERuleLeafCombiner)reader.ReadInt32();
            if (kind == 2)
            {
                MRuleLeaf leaf = new MRuleLeaf();
                leaf.LeafCombiner = combiner;
                leaf.Speaker = reader.ReadInt32();
                leaf.TagCombiner = (ERuleLeafTagCombiner)reader.ReadInt32();
                int tags = reader.ReadInt32();
                for (int i = 0; i < tags; ++i)
                    leaf.AddTag(reader.ReadString());
                return leaf;
            }
            MRuleNode node = new MRuleNode();
            node.LeafCombiner = combiner;
            int kids = reader.ReadInt32();
            for (int i = 0; i < kids; ++i)
                node.AddKid(ReadRule(reader));
            return node;
        }
    }

    /// <summary>
    /// Makes the managed and native halves of a new dialog node: the node of the given kind, its
    /// properties over a new native node, and its parent-side and child-side connectors.
    /// </summary>
    internal static class DialogNodeBuilder
    {
        /// <summary>The child-side connector (the graph's input connector kind).</summary>
        public const string OutputName = "Out";
        /// <summary>The parent-side connector (the graph's output connector kind).</summary>
        public const string InputName = "In";

        public static unsafe MDialogNode Build(MDialogNode node, MBaseDialogNodeProperties properties, IDialogNodeConstructionInfo info, bool loadedFromSerializedState)
        {
            // A node loaded from saved state gets "" as its UUID, a new node a fresh GUID; the
            // native node is named after the kind.
            properties.NativeNode = NativeDialogNode.Create(loadedFromSerializedState ? "" : Guid.NewGuid().ToString(), info.GetName());
            return Attach(node, properties, info);
        }

        public static MDialogNode Attach(MDialogNode node, INodeProperties properties, IDialogNodeConstructionInfo info)
        {
            // The properties are set on the node and then attached to it, so each side references
            // the other before any connector is added.
            node.Properties = properties;
            properties.AttachToNode(node);
            // A kind with inputs gets an In connector and one with outputs an Out connector, so
            // greetings have no In and Jumps have no Out.
            if (info.HasInputs())
                node.AddConnector(new NodeConnector(InputName, ConnectorType.Output));
            if (info.HasOutputs())
                node.AddConnector(new NodeConnector(OutputName, ConnectorType.Input));
            return node;
        }

        /// <summary>
        /// Joins the node's properties' changes to the node, which queues each as an undoable
        /// command (as the game's node kinds join theirs).
        /// </summary>
        public static void JoinPropertyChanges(MDialogNode node)
        {
            if (node.Properties != null)
                node.Properties.DialogPropertyChanged += (sender, e) => node.OnPropertyChanged(e.PropertyName, e.OldValue, e.NewValue);
        }
    }

    /// <summary>Construction info of the tagged node kinds.</summary>
    internal class MTaggedNodeConstructionInfo : IDialogNodeConstructionInfo
    {
        private readonly string m_Name;
        private readonly bool m_HasInputs;
        /// <summary>
        /// Makes the node object from the kind name, so this one info class serves all three tagged
        /// kinds.
        /// </summary>
        private readonly Func<string, MDialogNode> m_NewNode;
        private readonly ETransitionMode m_TransitionMode;

        public MTaggedNodeConstructionInfo(string name, bool hasInputs, ETransitionMode transitionMode, Func<string, MDialogNode> newNode)
        {
            m_Name = name;
            m_HasInputs = hasInputs;
            m_TransitionMode = transitionMode;
            m_NewNode = newNode;
        }

        public override string GetName() { return m_Name; }
        public override bool HasInputs() { return m_HasInputs; }
        public override bool HasOutputs() { return true; }

        public override MDialogNode CreateInstance(IDialog parentDialog, bool loadedFromSerializedState)
        {
            MBaseTaggedNodeProperties properties = new MBaseTaggedNodeProperties((MDialog)parentDialog, loadedFromSerializedState);
            // The transition mode is set after Build, once the properties already have their
            // native node.
            MDialogNode node = DialogNodeBuilder.Build(m_NewNode(m_Name), properties, this, loadedFromSerializedState);
            properties.TransitionMode = m_TransitionMode;
            DialogNodeBuilder.JoinPropertyChanges(node);
            return node;
        }

        public override void DestroyInstance(MDialogNode node)
        {
            if (node != null)
                node.Dispose();
        }
    }

    /// <summary>A node the player says (an answer), chosen by tags.</summary>
    [Serializable]
    public class MTaggedAnswerNode : MDialogNode
    {
        /// <summary>
        /// TagAnswer has parents and uses the input transition mode.
        /// </summary>
        private static readonly IDialogNodeConstructionInfo s_Info =
            new MTaggedNodeConstructionInfo("TagAnswer", true, ETransitionMode.MODE_INPUT, name => new MTaggedAnswerNode(name));

        public MTaggedAnswerNode(string name) : base(name) { }
        /// <summary>
        /// Copies join property changes themselves, since they do not pass through CreateInstance.
        /// </summary>
        protected MTaggedAnswerNode(MTaggedAnswerNode src) : base(src) { DialogNodeBuilder.JoinPropertyChanges(this); }
        public override object Clone() { return new MTaggedAnswerNode(this); }
        public static IDialogNodeConstructionInfo ConstructionInfo() { return s_Info; }
    }

    /// <summary>A node an NPC says (a question), chosen by tags.</summary>
    [Serializable]
    public class MTaggedQuestionNode : MDialogNode
    {
        /// <summary>
        /// TagQuestion has parents and waits.
        /// </summary>
        private static readonly IDialogNodeConstructionInfo s_Info =
            new MTaggedNodeConstructionInfo("TagQuestion", true, ETransitionMode.MODE_WAIT, name => new MTaggedQuestionNode(name));

        public MTaggedQuestionNode(string name) : base(name) { }
        protected MTaggedQuestionNode(MTaggedQuestionNode src) : base(src) { DialogNodeBuilder.JoinPropertyChanges(this); }
        public override object Clone() { return new MTaggedQuestionNode(this); }
        public static IDialogNodeConstructionInfo ConstructionInfo() { return s_Info; }
    }

    /// <summary>The node that opens a dialog (no parents), chosen by tags.</summary>
    [Serializable]
    public class MTaggedGreetingNode : MDialogNode
    {
        /// <summary>
        /// TagGreeting has no In connector, since it opens the dialog.
        /// </summary>
        private static readonly IDialogNodeConstructionInfo s_Info =
            new MTaggedNodeConstructionInfo("TagGreeting", false, ETransitionMode.MODE_WAIT, name => new MTaggedGreetingNode(name));

        public MTaggedGreetingNode(string name) : base(name) { }
        protected MTaggedGreetingNode(MTaggedGreetingNode src) : base(src) { DialogNodeBuilder.JoinPropertyChanges(this); }
        public override object Clone() { return new MTaggedGreetingNode(this); }
        public static IDialogNodeConstructionInfo ConstructionInfo() { return s_Info; }
    }

    /// <summary>A node that continues the dialog at another node (its start or its end).</summary>
    [Serializable]
    public class MDialogNodeJump : MDialogNode
    {
        private static readonly IDialogNodeConstructionInfo s_Info = new JumpConstructionInfo();
        /// <summary>Set on a new Jump (not loaded, not a copy) until it waits for its target.</summary>
        [NonSerialized]
        private bool m_PicksTarget;

        public MDialogNodeJump(string name) : base(name) { }
        protected MDialogNodeJump(MDialogNodeJump src) : base(src) { DialogNodeBuilder.JoinPropertyChanges(this); }
        public override object Clone() { return new MDialogNodeJump(this); }
        public static IDialogNodeConstructionInfo ConstructionInfo() { return s_Info; }

        /// <summary>A Jump is complete once its target is in its dialog.</summary>
        public override bool FullyConstructed { get { return ((MNodeJumpProperties)Properties).JumpTarget != null; } }

        /// <summary>
        /// A new Jump put in a graph waits for the node clicked next there (escape drops it): that
        /// node is its target, and the Jump is then constructed.
        /// </summary>
        public override MDialogNodeGraph ParentGraph
        {
            get { return base.ParentGraph; }
            set
            {
                base.ParentGraph = value;
                if (value != null && m_PicksTarget)
                {
                    // Cleared first, so setting the graph again does not start a second pick.
                    m_PicksTarget = false;
                    // Its parent lists it once it is in the dialog, so a save meanwhile leaves it out.
                    if (FirstParent != null)
                        FirstParent.Properties.RemoveChild(Properties.UUID);
                    // The second callback runs when the pick is dropped; it removes the Jump from
                    // the graph and disposes it.
                    value.EscapeSelectionFiltering();
                    value.RequestNodeSelection(PickTarget, () => { value.RemoveNode(this); Dispose(); });
                }
            }
        }

        private ENodeSelectionFilterReturn PickTarget(UIElement clicked)
        {
            // Deleted while it waited: nothing to construct.
            if (!ParentGraph.Nodes.Contains(this))
                return ENodeSelectionFilterReturn.ENSFR_ACCEPT;
            // Clicking the Jump itself is rejected, so a Jump never targets itself and the pick
            // goes on.
            if (clicked == this)
                return ENodeSelectionFilterReturn.ENSFR_REJECT;
            Properties.SetPropertyValue("JumpTargetUUID", ((MDialogNode)clicked).Properties.UUID);
            // Only now is the Jump listed again among its parent's children, undoing the removal
            // made when the pick began.
            if (FirstParent != null)
                FirstParent.Properties.AddChild(Properties.UUID);
            // Listeners are told only after the target and the parent link are in place.
            raise_OnConstructed();
            return ENodeSelectionFilterReturn.ENSFR_ACCEPT;
        }

        /// <summary>Shows where the node jumps to in its title.</summary>
        public void RefreshImage(MDialogNode target)
        {
            // The title uses the target's logical name, or its ID when that is empty: a target
            // with ID Q12 and no logical name gives "Jump to Q12".
            DisplayName = target != null
                ? "Jump to " + (string.IsNullOrEmpty(target.LogicalName) ? target.Properties.ID : target.LogicalName)
                : "Jump (no target)";
            InvalidateBounds();
        }

        /// <summary>
        /// A pasted or restored copy (made without a title) shows its target again; pasted with its
        /// target, it jumps to the target's copy (the paste maps old UUIDs to new).
        /// </summary>
        public override void PostSerializing(Dictionary<string, string> values)
        {
            MNodeJumpProperties properties = (MNodeJumpProperties)Properties;
            string target;
            // values maps old UUIDs to new ones; a target that was not pasted along keeps its old
            // UUID.
            if (values != null && values.TryGetValue(properties.JumpTargetUUID, out target))
            {
                properties.SetPropertyValue("JumpTargetUUID", target);
                // Pasted into another dialog, it finds its target only now, and joins that dialog.
                if (properties.ParentDialog.GetNodeByUUID(properties.UUID) == null)
                    properties.ParentDialog.AddNode(this);
            }
            // The title is refreshed in every case, including when values is null.
            RefreshImage(properties.JumpTarget);
        }

        private class JumpConstructionInfo : IDialogNodeConstructionInfo
        {
            public override string GetName() { return "Jump"; }
            public override bool HasInputs() { return true; }
            public override bool HasOutputs() { return false; }

            public override unsafe MDialogNode CreateInstance(IDialog parentDialog, bool loadedFromSerializedState)
            {
                MNodeJumpProperties properties = new MNodeJumpProperties(parentDialog, loadedFromSerializedState);
                // Jump properties take their native node through SetNativeNode with a pointer cast
                // rather than the NativeNode setter Build uses, which is why this path calls
                // Attach directly.
                properties.SetNativeNode((TelnoDor.DialogNode*)NativeDialogNode.Create(loadedFromSerializedState ? "" : Guid.NewGuid().ToString(), GetName()));
                // Only a newly created Jump waits for a target; a loaded one is complete from the
                // start.
                MDialogNode node = DialogNodeBuilder.Attach(new MDialogNodeJump(GetName()) { m_PicksTarget = !loadedFromSerializedState }, properties, this);
                DialogNodeBuilder.JoinPropertyChanges(node);
                return node;
            }

            public override void DestroyInstance(MDialogNode node)
            {
                if (node != null)
                    node.Dispose();
            }
        }
    }
}
