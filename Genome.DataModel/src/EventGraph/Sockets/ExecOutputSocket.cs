/*
 * Execution output socket: it pairs only with ExecInputSocket, starts links as their beginning,
 * and allows a single outgoing link.
 */
using BelraLor.Graph;
using Genome.DataModel.EventGraph.Links;
using Genome.DataModel.Attributes;

namespace Genome.DataModel.EventGraph.Sockets
{
    /// <summary>
    /// Сокет, выдающий сигнал о завершении выполнения ноды.
    /// </summary>
    [CounterpartSocketType(typeof(ExecInputSocket))]
    public sealed class ExecOutputSocket : OutputSocket
    {
        #region Конструкторы

        public ExecOutputSocket(string role) : base(role)
        {}

        public ExecOutputSocket(ExecOutputSocket execOutputSocket) : base(execOutputSocket)
        {}

        #endregion

        #region Методы

        public override Connection CreateConnection()
        {
            // Only Begin is set here, so the caller must assign the input end. The graph comes
            // from the socket owner's owner.
            return new ExecLink(Owner.Owner) { Begin = this };
        }

        public override bool CanConnectTo(Socket other)
        {
            // Both the base check and the type check must pass, so an output cannot connect to
            // another output or to a data socket.
            return base.CanConnectTo(other) && (other is ExecInputSocket);
        }

        #endregion

        #region Свойства

        /// <summary>
        /// A limit of 1 keeps execution from branching out of a single output.
        /// </summary>
        public override int MaxConnections => 1;

        #endregion
    }
}
