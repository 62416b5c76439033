using System;
using Genome.DataModel.Attributes;
using Genome.DataModel.StateMachine.Sockets;
using BelraLor.Graph;

namespace Genome.DataModel.StateMachine.States
{
    /// <summary>
    /// The entry state from which the state machine starts
    /// </summary>
    [DefaultName("Entry")]
    public sealed class EntryState : BaseState
    {
        #region Can and should be overwritten methods

        #endregion

        #region Ctors

        /// <summary>
        /// A default constructor for the EntryState
        /// </summary>
        public EntryState()
        {
            // The entry socket gets a fresh id and is owned by the entry state.
            Socket = new EntrySocket(SocketTag) { Id = Guid.NewGuid() };
            AssignOwnerToSocket();
        }

        /// <summary>
        /// A copy constructor for the EntryState
        /// </summary>
        /// <param name="entryState">A source state from which properties will be copied</param>
        public EntryState(EntryState entryState)
            : base(entryState)
        {
            // The socket is copied, not shared, and re-owned by the new entry state.
            Socket = new EntrySocket(entryState.Socket);
            AssignOwnerToSocket();
        }

        #endregion

        #region Fields
        #endregion

        #region Properties

        public EntrySocket StateSocket { get { return (EntrySocket) Socket; } }
        public override string TextDescription => Resources.GraphItemsTextDescriptions.EntryStateDescription;

        #endregion

        #region PublicMethods

        public override GraphItem Clone()
        {
            return new EntryState(this);
        }
        #endregion

        /// <summary>
        /// Users cannot add or remove the entry state; CreateGraph makes the only one.
        /// </summary>
        public override bool CanBeCreated => false;
        public override bool CanBeDeleted => false;
    }
}
