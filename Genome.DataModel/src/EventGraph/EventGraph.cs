/*
 * Models an animation blueprint's event graph. Instances come only from CreateEventRootGraph,
 * which builds an ownerless root bound to a required blueprint, or from Clone, whose copy
 * constructor carries the blueprint over. CheckTextEventValueUnique lets callers reject a text
 * event value that another TextEventNode already holds.
 */
using System;
using Genome.DataModel.EventGraph.Nodes;

namespace Genome.DataModel.EventGraph
{
    /// <summary>
    /// Описывает граф событий
    /// </summary>
    public sealed class EventGraph : GenomeGraph
    {
        #region Методы

        public override void SetDefaultName()
        {
            Name = "EventGraph";
        }

        private EventGraph()
        {
        }

        /// <summary>
        /// The base copy takes the graph contents; the blueprint lives in a private field, so it
        /// has to be carried over here.
        /// </summary>
        private EventGraph(EventGraph eventGraph) : base(eventGraph)
        {
            animationBlueprint = eventGraph.animationBlueprint;
        }

        #endregion

        #region Свойства

        public override AnimationBlueprint AnimationBlueprint => animationBlueprint;

        #endregion

        #region Статические методы

        public static EventGraph CreateEventRootGraph(AnimationBlueprint animationBlueprint)
        {
            if (animationBlueprint == null)
            {
                throw new ArgumentNullException(nameof(animationBlueprint));
            }
            var eventGraph = new EventGraph
            {
                Owner = null,
                Type = GraphTypes.EventGraph,
                animationBlueprint = animationBlueprint
            };
            return eventGraph;
        }

        #endregion

        #region Закрытые методы и свойства

        private AnimationBlueprint animationBlueprint;

        #endregion

        #region Копирование графов

        public override BelraLor.Graph.Graph Clone()
        {
            return new EventGraph(this);
        }

        /// <summary>
        /// Returns true when no TextEventNode holds value. With five items and a match at index 2,
        /// the loop breaks with i = 2, so the result is false; with no match or no items, i ends at
        /// Items.Count and the result is true.
        /// </summary>
        public bool CheckTextEventValueUnique(string value)
        {
            int i = 0;
            for (; i < Items.Count; i++)
            {
                var item = Items[i] as TextEventNode;
                if (item != null && item.TextEventValue.Equals(value))
                {
                    break;
                }
            }
            return i >= Items.Count;
        }

        #endregion
    }
}
