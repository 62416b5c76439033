/*
 * Represents the rule attached to a conditional transition: a state whose graph is a transition
 * graph, named after the states the transition joins. It carries a blend type and a blend duration
 * that it saves as XML attributes. It cannot be created, deleted, moved or saved on its own;
 * ConditionalTransition.Save embeds its XML instead.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using Genome.DataModel.AnimGraph;
using Genome.DataModel.Attributes;
using Genome.DataModel.Property;
using Genome.DataModel.StateMachine.Transitions;
using BelraLor.Graph;
using BelraLor.Helpers;

namespace Genome.DataModel.StateMachine.States
{
    [DefaultName("Rule")]
    public sealed class RuleState : AnimGraphState
    {
        const string blendTypeTag = "blend_type";
        const string blendDurationTag = "blend_duration";
        /// <summary>
        /// Default used both by the constructor and by Clear.
        /// </summary>
        const float blendDurationDefaultValue = .2f;

        public ConditionalTransition ParentTransition { get; set; }
        public override bool CanBeCreated => false;
        public override bool CanBeSaved => false;

        public override bool CanBeDeleted => false;
        public override bool CanBeMoved => false;
        public override string TextDescription => Resources.GraphItemsTextDescriptions.RuleStateDescription;

        public override string Name
        {
            get
            {
                if (ParentTransition != null)
                    return $"{ParentTransition.Begin?.Owner?.Name} to {ParentTransition.End?.Owner?.Name}";
                return "Unknown";
            }
        }

        public BlendTypeProperty BlendType { get; }
        public FloatProperty BlendDuration { get; }

        public RuleState(ConditionalTransition parentTransition)
        {
            if (parentTransition == null) throw new ArgumentNullException("parentTransition");

            ParentTransition = parentTransition;
            GraphContainer = new GraphContainer(AnimationGraph.CreateTransitionGraph(this));
            BlendDuration = new FloatProperty(this, "Blend Duration") { Value = blendDurationDefaultValue };
            BlendType = new BlendTypeProperty(this, "Blend Type") { Value = DataModel.BlendType.Linear };
        }

        /// <summary>
        /// The copy leaves ParentTransition unset; ConditionalTransition's copy constructor assigns
        /// it afterwards.
        /// </summary>
        public RuleState(RuleState ruleState)
            : base(ruleState)
        {
            BlendType = ruleState.BlendType;
            // Creates new property objects owned by this copy, carrying over only the values.
            BlendDuration = new FloatProperty(this, "Blend Duration") { Value = ruleState.BlendDuration.Value };
            BlendType = new BlendTypeProperty(this, "Blend Type") { Value = ruleState.BlendType.Value };
        }

        public override GraphItem Clone()
        {
            return new RuleState(this);
        }

        public override void Clear()
        {
            base.Clear();

            // Restores the constructor defaults, Linear and 0.2.
            BlendType.Value = DataModel.BlendType.Linear;
            BlendDuration.Value = blendDurationDefaultValue;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);

            BlendType blendTypeValue;
            // A missing or unparsable attribute leaves the current value; parsing ignores case, so
            // "linear" matches Linear.
            if (item.Attribute(blendTypeTag) != null && Enum.TryParse(item.Attribute(blendTypeTag).Value, true, out blendTypeValue))
                BlendType.Value = blendTypeValue;

            float blendDurationValue;
            // Uses the same GlobalizationHelper number format as Save, so the text Save writes
            // parses back with the same decimal separator.
            if (item.Attribute(blendDurationTag) != null && float.TryParse(item.Attribute(blendDurationTag).Value, NumberStyles.Float, GlobalizationHelper.NumberFormatInfo, out blendDurationValue))
                BlendDuration.Value = blendDurationValue;

            return this;
        }

        public override XElement Save()
        {
            XElement node = base.Save();
            node.Add(new XAttribute(blendTypeTag, BlendType.Value.ToString()));
            node.Add(new XAttribute(blendDurationTag, BlendDuration.Value.ToString(GlobalizationHelper.NumberFormatInfo)));
            return node;
        }
    }
}
