/*
 * Abstract parametrized event node that adds an ExecInput socket ahead of the event's parameter
 * sockets. The socket list is rebuilt through the AddInputSockets override, and Load rebinds
 * ExecInput to the loaded socket whose role matches the tag.
 */
using System;
using System.Linq;

using BelraLor.Graph;

using Genome.DataModel.Events;
using Genome.DataModel.EventGraph.Sockets;
using System.Xml.Linq;

namespace Genome.DataModel.EventGraph.Nodes.Events
{
    public abstract class OutgoingEventNode : ParametrizedEventNode
    {
        private const string ExecInputTag = "ExecInputSocket";

        public ExecInputSocket ExecInput { get; private set; }

        protected OutgoingEventNode() : base()
        {
            ExecInput = new ExecInputSocket(ExecInputTag)
            {
                Id = Guid.NewGuid()
            };
            InputSockets.Add(ExecInput);

            UpdateSockets();
            AssignOwnerToSockets();
        }

        protected OutgoingEventNode(OutgoingEventNode node) : base(node)
        {
            // The base copy constructor has already run UpdateSockets while ExecInput was still
            // null. The copied socket is therefore appended here explicitly.
            ExecInput = new ExecInputSocket(node.ExecInput);
            InputSockets.Add(ExecInput);

            AssignOwnerToSockets();
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);
            // First throws InvalidOperationException if no loaded input socket has this role.
            ExecInput = (ExecInputSocket)InputSockets.First(socket => socket.FullRole == ExecInputTag);
            return this;
        }

        protected override void AddInputSockets()
        {
            if (ExecInput != null)
                InputSockets.Add(ExecInput);
            base.AddInputSockets();
        }
    }
}
