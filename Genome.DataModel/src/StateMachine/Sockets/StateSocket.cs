/*
 * Defines the socket of ordinary states: unlimited links, each created as a ConditionalTransition
 * in the state's graph, and only to other StateSockets.
 */
using System.Linq;
using Genome.DataModel.Attributes;
using Genome.DataModel.StateMachine.States;
using Genome.DataModel.StateMachine.Transitions;
using BelraLor.Graph;

namespace Genome.DataModel.StateMachine.Sockets
{
    [CounterpartSocketType(typeof(StateSocket))]
    public sealed class StateSocket : TransitionSocket
    {
        public StateSocket(string role)
            : base(role)
        {
        }

        public StateSocket(Socket socket)
            : base(socket)
        {
        }

        public override int MaxConnections => int.MaxValue;

        public override Connection CreateConnection()
        {
            return new ConditionalTransition(Owner.Owner)
            {
                Begin = this
            };
        }

        public override bool CanConnectTo(Socket other)
        {
            // Only links from this socket to other count as duplicates, so A to B and B to A may
            // both exist.
            return base.CanConnectTo(other) && other is StateSocket && !Connections.Any(con => con.Begin == this && con.End == other);
        }
    }
}
