/*
 * Base graph type for blueprint graphs: it adds a graph type that the copy constructor copies and
 * Save writes. Read-only state always comes from the owning blueprint, and only conduit, state and
 * state-machine graphs can be renamed.
 */
using System;
using BelraLor.Graph;
using BelraLor.Property;
using System.Xml.Linq;

namespace Genome.DataModel
{
    public abstract class GenomeGraph : Graph
    {
        private const string TypeTag = "type";
        private GraphTypes type;
        public abstract AnimationBlueprint AnimationBlueprint { get; }
        protected GenomeGraph(){}

        protected GenomeGraph(GenomeGraph genomeGraph) : base(genomeGraph)
        {
            type = genomeGraph.type;
        }

        public virtual GraphTypes Type
        {
            get { return type; }
            protected set { type = value; }
        }

        public bool IsSelected { get; set; }

        public bool IsCollapsed { get; set; }

        public override bool IsReadOnly 
        { 
            // A graph has no read-only flag of its own, so setting IsReadOnly on the blueprint
            // locks every graph in it together.
            get { return AnimationBlueprint.IsReadOnly; }
        }

        public override bool CanBeRenamed
        {
            get { return Type == GraphTypes.Conduit || Type == GraphTypes.State || Type == GraphTypes.StateMachine; }
        }

        public override XElement Save()
        {
            var result = base.Save();
            // The type is written as its enum name, added to the element that the base class
            // builds.
            result.Add(new XAttribute(TypeTag, Type.ToString()));
            return result;
        }
    }
}
