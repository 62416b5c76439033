/*
 * Gives graph nodes a dependence source identifier that survives copying and XML persistence. The
 * copy constructor takes it from the source node, Save appends it as an attribute to the element
 * the base node builds, and Load restores it after the base has loaded.
 */
namespace Genome.DataModel.TransitionControlGraph.Nodes.DependentBase
{
    using Genome.DataModel.CommonGraph.Nodes;
    using BelraLor.Graph;
    using System;
    using System.Xml.Linq;

    public abstract class DependentNode : Node
    {
        private static readonly string dependenceSourceIdTag = "dependence_source_id";

        protected DependentNode()
        {
        }

        protected DependentNode(DependentNode node) : base(node)
        {
            this.DependenceSourceId = node.DependenceSourceId;
        }

        public Guid DependenceSourceId { get; set; }

        public override XElement Save()
        {
            XElement element = base.Save();
            element.Add(new XAttribute(dependenceSourceIdTag, this.DependenceSourceId.ToString()));
            return element;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);
            // The attribute is required: when it is missing, Value is read on null and throws.
            this.DependenceSourceId = new Guid(item.Attribute(dependenceSourceIdTag).Value);
            return this;
        }
    }
}
