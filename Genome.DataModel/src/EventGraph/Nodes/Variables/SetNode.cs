/*
 * Abstract base for event-graph SET nodes. It carries the variable being set, saves it as a
 * variable_id attribute, and on load finds it again among the owning graph's blueprint variables.
 * Every assignment to Variable clears the node's property container and points ReferencedEntity at
 * the new value, so clearing, copying and loading all refresh both.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Nodes.Variables;
using Genome.DataModel.Resources;
using Genome.DataModel.Variables;
using BelraLor.Graph;

namespace Genome.DataModel.EventGraph.Nodes.Variables
{
    [DefaultName("SET")]
    [Category("Variables")]
    [GraphItemUsage(GraphTypes.EventGraph)]
    public abstract class SetNode : ExecNode,IVariableNode
    {
        private static readonly string variableIdTag = "variable_id";

        private Variable variable;
        public Variable Variable
        {
            get { return variable; }
            set
            {
                variable = value;
                InitializeProperties();
            }
        }

        public sealed override string TextDescription => string.Format(GraphItemsTextDescriptions.SetNodeDescription, Variable != null ? Variable.Name : "");

        protected SetNode()
            : base("ExecInputSocket", "ExecOutputSocket") { }
        protected SetNode(SetNode setNode)
            : base(setNode)
        {
            // The copy refers to the same Variable object as the source, and the setter refreshes
            // the copy's properties.
            Variable = setNode.Variable;
        }
        public override void Clear()
        {
            base.Clear();
            Variable = null;
        }
        public override GraphItem Load(XElement item)
        {
            base.Load(item);

            // A missing attribute or a malformed Guid throws here; Owner must already be a
            // GenomeGraph, and First throws if no blueprint variable has the stored Id.
            var varId = new Guid(item.Attribute(variableIdTag).Value);
            Variable = ((GenomeGraph)Owner).AnimationBlueprint.Variables.Variables.First(v => v.Id == varId);

            return this;
        }
        public override XElement Save()
        {
            var g = base.Save();
            // Guid.ToString writes the form that the Guid constructor in Load parses back; a null
            // Variable throws here.
            g.Add(new XAttribute(variableIdTag, Variable.Id.ToString()));

            return g;
        }

        void InitializeProperties()
        {
            propertyContainer.Properties.Clear();
            ReferencedEntity = Variable;
        }
    }
}
