using System;
using System.Collections.Generic;
using System.Linq;
using Genome.DataModel.StateMachine.States;
using BelraLor.Graph;
using BelraLor.Helpers;

namespace Genome.DataModel.StateMachine
{
    /// <summary>
    /// Represents the state machine graph
    /// </summary>
    public sealed class StateMachineGraph : GenomeGraph
    {
        #region ctors

        /// <summary>
        /// A default constructor for the StateMachineGraph
        /// </summary>
        private StateMachineGraph()
        {
        }

        /// <summary>
        /// A copy constructor for the StateMachineGraph
        /// </summary>
        /// <param name="stateMachineGraph">A source graph from which properties will be copied</param>
        public StateMachineGraph(StateMachineGraph stateMachineGraph)
            : base(stateMachineGraph)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the Graph type
        /// </summary>
        public override GraphTypes Type { get { return GraphTypes.StateMachine; } }

        /// <summary>
        /// Creates a copy from the current instance
        /// </summary>
        /// <returns>A copy of the current instance</returns>
        public override Graph Clone()
        {
            return new StateMachineGraph(this);
        }

        /// <summary>
        /// Gets the animation blueprint of the graph that holds this graph's owner
        /// </summary>
        public override AnimationBlueprint AnimationBlueprint
        {
            // The graph's owner is a state, and that state's owner is the enclosing graph; both
            // links must be set or this throws, and the cast fails unless that graph is a
            // GenomeGraph.
            get { return ((GenomeGraph)Owner.Owner).AnimationBlueprint; }
        }

        #endregion

        #region PublicMethods

        /// <summary>
        /// A factory method to create a new state machine graph from scratch
        /// </summary>
        /// <param name="holder">A state holder so that the graph may be placed in a state</param>
        /// <returns>A stage machine graph</returns>
        public static StateMachineGraph CreateGraph(GraphItem holder)
        {
            // Every state machine graph must sit inside a holder, because AnimationBlueprint and
            // SetDefaultName read through Owner.
            if (holder == null) throw new ArgumentNullException("holder");

            var graph = new StateMachineGraph { Owner = holder };

            // Default state machine has an initial state
            new EntryState() { Owner = graph };
            return graph;
        }

        /// <summary>
        /// Sets the default name for the graph.
        /// </summary>
        public override void SetDefaultName()
        {
            // The graph's name mirrors its owner's name, so an ownerless graph cannot be named.
            if (Owner == null) throw new NullReferenceException("Owner");

            Name = Owner.Name;
        }

        /// <summary>
        /// Generates a unique name for a node of the given type
        /// </summary>
        public override string GenerateUniqueName(Type nodeType, IEnumerable<string> excludedNames = null)
        {
            // Exact type match only; subclasses and other node types get null, meaning no
            // generated name.
            if (nodeType == typeof(States.State))
            {
                return GetUniqueNameForState(excludedNames);
            }
            if (nodeType == typeof(ConduitState))
            {
                return GetUniqueNameForConduitState(excludedNames);
            }

            return null;
        }

        /// <summary>
        /// Generates a unique name for a state
        /// </summary>
        /// <param name="excludedNames">Names which must not be used</param>
        /// <returns>A unique state name</returns>
        public string GetUniqueNameForState(IEnumerable<string> excludedNames = null)
        {
            var prefix = "State_";
            // Only names containing the prefix can collide with generated ones, so other names are
            // left out of the used list.
            var usedNames = Items.OfType<States.State>().Where(state => state.Name.Contains(prefix)).Select(state => state.Name).ToList();

            // Excluded names are added to the used list so callers can reserve names not yet on
            // the graph.
            if (excludedNames != null)
                usedNames.AddRange(excludedNames);

            return NextNameGeneratorHelper.CreateNextName(usedNames, prefix); 
        }

        /// <summary>
        /// Generates a unique name for a conduit state
        /// </summary>
        /// <param name="excludedNames">Names which must not be used</param>
        /// <returns>A unique conduit name</returns>
        public string GetUniqueNameForConduitState(IEnumerable<string> excludedNames = null)
        {
            var prefix = "Conduit_";
            // Same scheme as for states but with its own prefix and only conduit states, so the
            // state and conduit counters are independent.
            var usedNames = Items.OfType<States.ConduitState>().Where(state => state.Name.Contains(prefix)).Select(state => state.Name).ToList();

            if (excludedNames != null)
                usedNames.AddRange(excludedNames);

            return NextNameGeneratorHelper.CreateNextName(usedNames, prefix);
        }

        #endregion
    }
}
