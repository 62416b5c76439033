/*
 * Defines an ordinary state machine state: it owns a StateSocket for conditional transitions and a
 * graph container holding an animation state graph. It refuses names that are blank or already
 * used by another state in its graph.
 */
using System;
using System.Linq;
using Genome.DataModel.AnimGraph;
using Genome.DataModel.Attributes;
using Genome.DataModel.StateMachine.Sockets;
using BelraLor.Graph;

namespace Genome.DataModel.StateMachine.States
{
    [DefaultName("State"), Category("States"), GraphItemUsage(GraphTypes.StateMachine)]
    public sealed class State : AnimGraphState
    {
        #region Can and should be overwritten methods
        #endregion

        #region Ctors

        /// <summary>
        /// A default constructor for the State
        /// </summary>
        public State()
        {
            Socket = new StateSocket(SocketTag) { Id = Guid.NewGuid() };
            AssignOwnerToSocket();

            GraphContainer = new GraphContainer(AnimationGraph.CreateAnimationStateGraph(this));
        }

        /// <summary>
        /// A copy constructor for the State
        /// </summary>
        /// <param name="state">A source state from which properties will be copied</param>
        public State(State state)
            : base(state)
        {
            // The graph container was already cloned by the base copy constructor, so only a new
            // socket copied from the source is needed here.
            Socket = new StateSocket(state.Socket);
            AssignOwnerToSocket();
        }

        #endregion

        #region Fields
        #endregion

        #region Properties

        public StateSocket StateSocket { get { return (StateSocket) Socket; } }
        public override string TextDescription => Resources.GraphItemsTextDescriptions.StateDescription;

        #endregion

        #region PrivateMethods
        #endregion

        #region PublicMethods

        public override GraphItem Clone()
        {
            return new State(this);
        }

        #endregion

        public override bool IsNameValid(string newName)
        {
            // Checked first because the state itself is in Owner.Items and would otherwise match
            // its own unchanged name.
            if (Name == newName)
                return true;
            if (string.IsNullOrWhiteSpace(newName))
                return false;
            //cannot have states with the same name
            if (Owner.Items.OfType<AnimGraphState>().Any(state => state.Name == newName))
                return false;
            
            // Reached only for non-blank names that no AnimGraphState in the graph uses.
            return base.IsNameValid(newName);
        }
    }
}
