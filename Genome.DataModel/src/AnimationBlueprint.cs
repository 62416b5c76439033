/*
 * Holds one animation blueprint: its variables, cached poses, events, animation sequences and
 * graph tree, with XML save and load. Load checks the root element, resets every container, then
 * fills each one from its child element if that element is there. Save writes the same parts back
 * in the same order. The blueprint is passed into its animation sequence container and both root
 * graphs, and each graph reads IsReadOnly from it. SelectedEntities and Contains search variables
 * together with the items of every graph, nested graphs included.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Genome.DataModel.AnimationSequences;
using Genome.DataModel.CachedPoses;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Events;
using Genome.DataModel.FindReferences;
using Genome.DataModel.ShortNames;
using Genome.DataModel.Variables;
using BelraLor.Graph;
using BelraLor.Property;
using System.Xml.Linq;
using System.IO;
using Genome.DataModel.AnimGraph;
using Genome.DataModel.EventGraph;

namespace Genome.DataModel
{
    public class AnimationBlueprint
    {
        public VariableContainer Variables { get; } = new VariableContainer();

        public CachedPoseContainer CachedPoses { get; } = new CachedPoseContainer();

        public EventContainer Events { get; } = new EventContainer();

        public Results FindReferencesResults { get; } = new Results();

        public AnimationBlueprint()
        {
            AnimationSequences = new AnimationSequenceContainer(this);
            // The animation root graph is passed before the event root graph, so it is the graph
            // that Graphs.First is expected to return.
            Graphs = new GenomeGraphContainer(AnimationGraph.CreateAnimationRootGraph(this), EventGraph.EventGraph.CreateEventRootGraph(this));
            CurrentContext = Graphs.First;
        }

        public AnimationSequenceContainer AnimationSequences { get; }

        public GenomeGraphContainer Graphs { get; }

        public GenomeGraph CurrentContext { get; set; }

        public Guid AssociatedModelId { get; set; }

        public bool IsReadOnly { get; set; }

        #region Save / Load

        private const string EntryGraphTag = "entry";

        private const string ModelIdTag = "model_id";

        private const string Tag = "blueprint";

        private const string idTag = "id";

        public Guid Id { get; private set; } = Guid.NewGuid();

        /// <summary>
        /// Builds a new list on each read: selected variables, then selected items from every graph
        /// at any depth.
        /// </summary>
        public List<Entity> SelectedEntities
        {
            get
            {
                var variableEntities = Variables.Variables.Where(item => item.IsSelected).Select(item => (Entity) item);
                var graphItemEntities = Graphs.Descendants.SelectMany(graph => graph.Items).Where(item => item.Selected);
                return variableEntities.Concat(graphItemEntities).ToList();
            }
        }

        /// <summary>
        /// Loads into this instance and returns it. A root with the wrong name throws before
        /// anything is cleared, so the existing contents stay as they were.
        /// </summary>
        public AnimationBlueprint Load(XElement item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item", "Cannot load an animation blueprint because item is null");
            }
            if (item.Name.ToString() != Tag)
            {
                throw new InvalidDataException("Cannot load an animation blueprint because item is invalid");
            }

            // Clear sets a fresh Id, so a root with no id attribute leaves the blueprint with a
            // new id. AssociatedModelId is not reset, so without a model_id attribute it keeps its
            // old value.
            Clear();

            if (item.Attribute(idTag) != null)
            {
                // Guid.Parse throws FormatException on a bad value, and that happens after Clear
                // has already emptied the containers.
                Id = Guid.Parse(item.Attribute(idTag).Value);
            }
            if (item.Attribute(ModelIdTag) != null)
            {
                AssociatedModelId = Guid.Parse(item.Attribute(ModelIdTag).Value);
            }

            var variables = item.Element(VariableContainer.Tag);
            if (variables != null)
            {
                Variables.Load(variables);
            }

            var cachedPoses = item.Element(CachedPoseContainer.Tag);
            if (cachedPoses != null)
            {
                CachedPoses.Load(cachedPoses);
            }

            var animationSequences = item.Element("animation_sequences");
            if (animationSequences != null)
            {
                AnimationSequences.Load(animationSequences);
            }

            var events = item.Element("events");
            if (events != null)
            {
                Events.Load(events);
            }

            var graphContainer = item.Element(GraphContainer.Tag);
            if (graphContainer != null)
            {
                Graphs.Load(graphContainer);
            }

            return this;
        }

        public XElement Save()
        {
            // The entry attribute records the id of Graphs.First, and the child elements follow
            // the order that Load reads them in.
            return new XElement(Tag, new XAttribute(idTag, Id.ToString()),
                new XAttribute(EntryGraphTag, Graphs.First.Id),
                new XAttribute(ModelIdTag, AssociatedModelId),
                Variables.Save(), CachedPoses.Save(), AnimationSequences.Save(), Events.Save(), Graphs.Save());
        }
        #endregion

        #region Private functions

        /// <summary>
        /// Empties the inner collections rather than replacing the containers, so references to the
        /// containers held elsewhere stay valid.
        /// </summary>
        private void Clear()
        {
            Id = Guid.NewGuid();
            Variables.Variables.Clear();
            CachedPoses.Poses.Clear();
            AnimationSequences.AnimationSequences.Clear();
            Events.Clear();
            Graphs.Clear();
        }
        #endregion

        /// <summary>
        /// A sequence counts as used if its ShortName is the default of any
        /// AnimationSequenceInputSocket on an item in any graph, or the default of any
        /// AnimationSequenceVariable. For example, a socket defaulting to "Run" makes a sequence
        /// named "Run" count as used even when no variable refers to it.
        /// </summary>
        public bool Contains(AnimationSequence animationSequence)
        {
            return Graphs.Descendants.SelectMany(graph => graph.Items).SelectMany(graphItem => graphItem.InputSockets).OfType<AnimationSequenceInputSocket>().Select(item => item.DefaultValue).Contains(animationSequence.ShortName) ||
                Variables.Variables.OfType<AnimationSequenceVariable>().Any(item => item.DefaultValue.Value == animationSequence.ShortName);
        }

    }
}
