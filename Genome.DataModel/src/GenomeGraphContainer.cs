/*
 * Graph container whose children are typed as GenomeGraph. It finds the event graph, flattens the
 * graph tree, and clones itself through the copy constructor so the copy keeps this type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelraLor.Graph;

namespace Genome.DataModel
{
    public class GenomeGraphContainer : GraphContainer
    {
        public GenomeGraphContainer(params GenomeGraph[] graphs) : base(graphs) { }

        protected GenomeGraphContainer(GenomeGraphContainer other) : base(other){}

        public new GenomeGraph First
        {
            // ReSharper disable once PossibleInvalidCastException
            get { return (GenomeGraph) base.First; }
        }

        public GenomeGraph EventGraph
        {
            // Gives the first child whose Type is EventGraph, or null if there is none. Only
            // top-level children are searched.
            get { return Children.Where(t => ((GenomeGraph)t).Type == GraphTypes.EventGraph).Select(t => (GenomeGraph)t).FirstOrDefault(); }
        }

        public List<GenomeGraph> Descendants
        {
            get
            {
                // Each child is followed by its own descendants, depth first per child. The list
                // is new on each read, and a child that is not a GenomeGraph makes the cast throw.
                return Children.SelectMany(g => g.ThisAndDescendants.Select(descendant => (GenomeGraph)descendant)).ToList();
            }
        }

        public override GraphContainer Clone()
        {
            return new GenomeGraphContainer(this);
        }
    }
}
