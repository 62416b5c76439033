/*
 * Event node with a free-text value that is saved as the TextEvent attribute and joined to the
 * node name to form the blueprint component name.
 */
using System;
using System.Xml.Linq;
using Genome.DataModel.Attributes;
using Genome.DataModel.Resources;
using BelraLor.Graph;

namespace Genome.DataModel.EventGraph.Nodes
{
    [DefaultName("Text Event")]
    [Category("Events")]
    public sealed class TextEventNode : EventNode
    {
        public override string TextDescription => GraphItemsTextDescriptions.TextEventNodeDescription;

        public string TextEventValue { get; set; } = string.Empty;
        /// <summary>
        /// Name A with value B gives A B; an empty value leaves a trailing space.
        /// </summary>
        public override string BlueprintComponentName => Name + " " + TextEventValue;


        private const string TextEventValueTag = "TextEvent";

        public TextEventNode()
        {
            AssignOwnerToSockets();
        }

        public TextEventNode(TextEventNode textEventNode)
            : base(textEventNode)
        {
            TextEventValue = textEventNode.TextEventValue;
            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            // Clones start with an empty value, even though the copy constructor copies it.
            return new TextEventNode(this) { TextEventValue = string.Empty };
        }

        public override void Clear()
        {
            base.Clear();
            TextEventValue = string.Empty;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);

            // If the attribute is absent, the current value is kept.
            if (item?.Attribute(TextEventValueTag) != null)
                TextEventValue = item.Attribute(TextEventValueTag)?.Value;

            return this;
        }

        public override XElement Save()
        {
            var save = base.Save();
            // Always written, even when empty, so Load restores exactly what was saved.
            save.Add(new XAttribute(TextEventValueTag, TextEventValue));
            return save;
        }
    }
}
