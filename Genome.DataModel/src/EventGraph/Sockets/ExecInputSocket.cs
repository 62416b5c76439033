/*
 * Execution input socket: it pairs only with ExecOutputSocket, starts links as their end, and
 * allows any number of incoming links.
 */
using System;
using BelraLor.Graph;
using Genome.DataModel.EventGraph.Links;
using Genome.DataModel.Attributes;

namespace Genome.DataModel.EventGraph.Sockets
{
    /// <summary>
    /// Сокет, принимающий сигнал на выполнение ноды.
    /// </summary>
    [CounterpartSocketType(typeof(ExecOutputSocket))]
    public sealed class ExecInputSocket : InputSocket
    {
        #region Конструкторы

        public ExecInputSocket(string role) : base(role)
        {}

        public ExecInputSocket(ExecInputSocket execInputSocket) : base(execInputSocket)
        {}

        #endregion

        #region Методы

        public override Connection CreateConnection()
        {
            // Only End is set here, so the caller must assign the link's Begin. The graph passed
            // in is the socket owner's owner.
            return new ExecLink(Owner.Owner){End = this};
        }

        public override bool CanConnectTo(Socket other)
        {
            // Both the base check and the type check must pass, so an input cannot connect to
            // another input or to a data socket.
            return base.CanConnectTo(other) && (other is ExecOutputSocket);
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Int32.MaxValue sets no practical limit, so several outputs can lead into one input,
        /// unlike ExecOutputSocket's limit of 1.
        /// </summary>
        public override int MaxConnections => Int32.MaxValue;

        #endregion
    }
}
