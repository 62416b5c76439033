/*
 * Defines the socket of the entry state: it holds at most one link, creates unconditional
 * transitions owned by its state's graph, and refuses to link twice to the same socket.
 */
using System.Linq;
using Genome.DataModel.Attributes;
using Genome.DataModel.StateMachine.Transitions;
using BelraLor.Graph;

namespace Genome.DataModel.StateMachine.Sockets
{

    [CounterpartSocketType(typeof(EntrySocket))]
    [CounterpartSocketType(typeof(StateSocket))]
    public sealed class EntrySocket : TransitionSocket
    {
        #region .ctor

        #endregion

        #region Can and should be overwritten methods
        #endregion

        #region Ctors

        /// <summary>
        /// A constructor for EntrySocket
        /// </summary>
        /// <param name="role">A role of the socket</param>
        public EntrySocket(string role) : base(role)
        {
        }

        /// <summary>
        /// A copy constructor for EntrySocket
        /// </summary>
        /// <param name="socket">A source socket from which settings will be copied</param>
        public EntrySocket(Socket socket)
            : base(socket)
        {
        }

        #endregion

        #region Fields
        #endregion

        #region Properties

        public override int MaxConnections => 1;
    
        #endregion

        #region PrivateMethods
        #endregion

        #region PublicMethods

        public override Connection CreateConnection()
        {
            // The socket's Owner is the state and the state's Owner is the graph, so the
            // transition is built in the state machine graph with this socket as its start.
            return new UnconditionalTransition(Owner.Owner)
            {
                Begin = this
            };
        }

        public override bool CanConnectTo(Socket other)
        {
            // Only connections that start here and end at other count as duplicates.
            return base.CanConnectTo(other) &&
                   !Connections.Any(con => con.Begin == this && con.End == other);
        }

        #endregion
    }

}
