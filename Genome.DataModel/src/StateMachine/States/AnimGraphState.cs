using System.Xml.Linq;
using BelraLor.Graph;

namespace Genome.DataModel.StateMachine.States
{
    /// <summary>
    /// An anim graph state which is essentially a state that hosts an anim graph
    /// </summary>
    public abstract class AnimGraphState : BaseState
    {
        #region Ctors

        /// <summary>
        /// Subclasses must set GraphContainer themselves, since ChildGraph, Clear, Load and Save
        /// all depend on it.
        /// </summary>
        protected AnimGraphState()
        {
        }

        /// <summary>
        /// A copy constructor for AnimGraphState
        /// </summary>
        /// <param name="animGraphState">A source anim graph state from which settings will be copied</param>
        protected AnimGraphState(AnimGraphState animGraphState)
            : base(animGraphState)
        {
            // The hosted graphs are cloned and re-owned so the copy does not share graphs with the
            // source.
            GraphContainer = animGraphState.GraphContainer.Clone();
            GraphContainer.SetOwnerForGraphs(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the container of the graphs hosted by this state
        /// </summary>
        public GraphContainer GraphContainer { get; protected set; }

        #endregion

        #region PublicMethods

        public override void Clear()
        {
            base.Clear();

            GraphContainer.Clear();
        }

        public override string Name
        {
            set
            {
                // The child graph's name is refreshed even when the name is unchanged, because it
                // takes its name from this state.
                if(Name != value) base.Name = value;

                if (ChildGraph != null) GraphContainer.First.SetDefaultName();
            }
        }

        public sealed override Graph ChildGraph => GraphContainer?.First;

        private const string GraphIdTag = "graph_id";
        public override GraphItem Load(XElement item)
        {
            base.Load(item);

            // Loading expects the container element to be present under this state's element.
            GraphContainer.Load(item.Element(GraphContainer.Tag));

            return this;
        }

        public override XElement Save()
        {
            XElement node = base.Save();
            // ChildGraph must be non-null here; the id of the first hosted graph is written
            // alongside the container.
            node.Add(new XAttribute(GraphIdTag, ChildGraph.Id));
            node.Add(GraphContainer.Save());
            return node;
        }
        #endregion
    }
}
