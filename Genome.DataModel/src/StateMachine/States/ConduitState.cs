using System;
using System.Linq;
using Genome.DataModel.AnimGraph;
using Genome.DataModel.Attributes;
using Genome.DataModel.StateMachine.Sockets;
using BelraLor.Graph;

namespace Genome.DataModel.StateMachine.States
{
    /// <summary>
    /// Represents a conduit state in the StateMachineGraph
    /// </summary>
    [DefaultName("Conduit"), Category("States")]
    public sealed class ConduitState : AnimGraphState
    {
        #region Can and should be overwritten methods

        #endregion

        #region Ctors

        /// <summary>
        /// A default constructor for the ConduitState
        /// </summary>
        public ConduitState()
        {
            // A conduit hosts a conduit-specific animation graph, created with this conduit as its
            // owner.
            GraphContainer = new GraphContainer(AnimationGraph.CreateConduitGraph(this));

            // Each new conduit gets a fresh socket id so its transitions are told apart from those
            // of other states.
            Socket = new StateSocket(SocketTag) { Id = Guid.NewGuid() };
            AssignOwnerToSocket();
        }

        /// <summary>
        /// A copy constructor for the ConduitState
        /// </summary>
        /// <param name="conduitState">A source state from which properties will be copied</param>
        public ConduitState(ConduitState conduitState)
            : base(conduitState)
        {
            // The socket is copied, not shared, and re-owned by the new state.
            Socket = new StateSocket(conduitState.Socket);
            AssignOwnerToSocket();
        }

        #endregion

        #region Fields
        #endregion

        #region Properties

        public StateSocket StateSocket { get { return (StateSocket)Socket; } }

        public override string TextDescription => Resources.GraphItemsTextDescriptions.ConduitStateDescription;

        #endregion

        #region PrivateMethods
        #endregion

        #region PublicMethods

        public override GraphItem Clone()
        {
            return new ConduitState(this);
        }

        #endregion

        public override bool IsNameValid(string newName)
        {
            // Keeping the current name is always valid, even if another state holds it.
            if (Name == newName)
                return true;
            if (string.IsNullOrWhiteSpace(newName))
                return false;
            //cannot have states with the same name
            if (Owner.Items.OfType<AnimGraphState>().Any(state => state.Name == newName))
                return false;

            return base.IsNameValid(newName);
        }
    }
}
