/*
 * Base for event-graph nodes that start execution: each instance owns one exec output socket that
 * later nodes attach to. Subclasses add their own sockets after this constructor runs and then
 * call AssignOwnerToSockets. After base.Load rebuilds the socket lists from XML, ExecOutput is
 * found again by its role. The role string therefore has to match what was saved.
 */
using System;
using System.Xml.Linq;
using System.Linq;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Nodes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.EventGraph.Sockets;
using Genome.DataModel.Resources;
using BelraLor.Graph;

namespace Genome.DataModel.EventGraph.Nodes
{
    [GraphItemUsage(GraphTypes.EventGraph)]
    public abstract class EventNode : Node
    {
        public ExecOutputSocket ExecOutput { get; private set; }
        public bool IsBlueprintComponentSelected { get; set; }
        public abstract string BlueprintComponentName { get; }

        /// <summary>
        /// Load compares saved roles against this exactly, and First throws if no output socket
        /// carries it.
        /// </summary>
        private string ExecOutputTag = "ExecOutputSocket";

        public EventNode()
        {
            ExecOutput = new ExecOutputSocket(ExecOutputTag)
            {
                Id = Guid.NewGuid()
            };
            OutputSockets.Add(ExecOutput);
        }

        public EventNode(EventNode eventNode)
            : base(eventNode)
        {
            ExecOutput = new ExecOutputSocket(eventNode.ExecOutput);
            OutputSockets.Add(ExecOutput);
            AssignOwnerToSockets();
        }

        public override void Clear()
        {
            base.Clear();
            ExecOutput = null;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);
            ExecOutput = (ExecOutputSocket)OutputSockets.First(s => s.FullRole == ExecOutputTag);
            return this;
        }

        public override string GetSocketName(Socket s)
        {
            // The exec output is shown with no label.
            if (s.Equals(ExecOutput))
                return string.Empty;

            return base.GetSocketName(s);
        }

        public override string GetSocketDescription(Socket s)
        {
            // The role contains no space, so Split keeps the whole role as the resource key; a
            // missing ResourceManager yields null.
            if (s.Equals(ExecOutput))
                return SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);

            return base.GetSocketDescription(s);
        }
    }
}
