using Genome.DataModel.Attributes;
using BelraLor.Graph;

namespace Genome.DataModel.StateMachine.Sockets
{
    /// <summary>
    /// Base for state machine sockets; it connects only to other transition sockets.
    /// </summary>
    [CounterpartSocketType(typeof(TransitionSocket))]
    public abstract class TransitionSocket : Socket
    {
        #region Can and should be overwritten methods
        #endregion

        #region Ctors
        
        /// <summary>
        /// A constructor for TransitionSocket
        /// </summary>
        /// <param name="role">A role of the socket</param>
        protected TransitionSocket(string role) : base(role)
        {
        }

        /// <summary>
        /// A copy constructor for TransitionSocket
        /// </summary>
        /// <param name="socket">A source socket from which settings will be copied</param>
        protected TransitionSocket(Socket socket)
            : base(socket)
        {
        }

        #endregion

        #region Fields
        #endregion

        #region Properties
        #endregion

        #region PrivateMethods
        #endregion

        #region PublicMethods

        public override bool CanConnectTo(Socket other)
        {
            return base.CanConnectTo(other) && other is TransitionSocket;
        }

        #endregion
    }
}
