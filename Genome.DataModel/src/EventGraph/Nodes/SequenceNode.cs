/*
 * Describes a flow-control node with one exec input and a variable number of exec outputs, at
 * least two, labeled by position. ThenExecOutputs holds the numbered outputs and OutputSockets
 * mirrors it. UpdateOutputSockets renumbers the roles and rebuilds OutputSockets after the list
 * changes. Load finds outputs by role prefix, so the saved suffixes need not be contiguous.
 * CanRemoveSocket and CanRemoveAnySockets report whether a socket is a numbered output and whether
 * more than the minimum remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Nodes;
using Genome.DataModel.EventGraph.Sockets;
using Genome.DataModel.Resources;
using BelraLor.Graph;

namespace Genome.DataModel.EventGraph.Nodes
{
    [DefaultName("Sequence")]
    [Category("Flow Control")]
    [GraphItemUsage(GraphTypes.EventGraph)]
    public sealed class SequenceNode : Node
    {
        public ExecInputSocket ExecInput { get; set; }
        public List<ExecOutputSocket> ThenExecOutputs { get; set; } = new List<ExecOutputSocket>();

        public const string ExecInputTag = "ExecInputSocket";
        /// <summary>
        /// The trailing space separates the index, giving roles such as SequenceNodeOutSocket 0;
        /// Split(' ')[0] turns every one into the same description key, SequenceNodeOutSocket.
        /// </summary>
        public const string SequenceOutTag = "SequenceNodeOutSocket ";
        /// <summary>
        /// GetSocketName appends the position to this, giving Then 0, Then 1 and so on.
        /// </summary>
        public const string SequenceOutDefaultName = "Then ";

        public const int MinimalSequenceOutSocketNumber = 2;

        public override string TextDescription => GraphItemsTextDescriptions.SequenceNodeDescription;

        public SequenceNode()
        {
            ExecInput = new ExecInputSocket(ExecInputTag)
            {
                Id = Guid.NewGuid()
            };
            InputSockets.Add(ExecInput);

            for (int i = 0; i < MinimalSequenceOutSocketNumber; i++)
            {
                var thenExecOut = new ExecOutputSocket(SequenceOutTag + i)
                {
                    Id = Guid.NewGuid()
                };
                ThenExecOutputs.Add(thenExecOut);
            }

            // The list is filled first and then copied into OutputSockets, so indexes in both
            // lists agree.
            OutputSockets.AddRange(ThenExecOutputs);
            AssignOwnerToSockets();
        }

        public SequenceNode(SequenceNode sequenceNode)
            : base(sequenceNode)
        {
            ExecInput = new ExecInputSocket(sequenceNode.ExecInput);
            InputSockets.Add(ExecInput);

            // Every output is copied in order, so a clone keeps the source's output count, which
            // may be above two.
            sequenceNode.ThenExecOutputs.ForEach(sequenceOut => { ThenExecOutputs.Add(new ExecOutputSocket(sequenceOut)); });

            OutputSockets.AddRange(ThenExecOutputs);
            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new SequenceNode(this);
        }

        public override void Clear()
        {
            base.Clear();
            ExecInput = null;
            ThenExecOutputs.Clear();
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);
            ExecInput = (ExecInputSocket)InputSockets.First(s => s.FullRole == ExecInputTag);
            // Where keeps the OutputSockets order, and the matches are appended to ThenExecOutputs
            // rather than replacing its entries.
            ThenExecOutputs.AddRange(OutputSockets.Where(s => s.FullRole.StartsWith(SequenceOutTag)).Select(s => (ExecOutputSocket)s));
            return this;
        }

        public override string GetSocketName(Socket s)
        {
            if (s.Equals(ExecInput))
                return string.Empty;

            // Labels come from the position in OutputSockets, not from the role suffix; before
            // UpdateOutputSockets runs, a socket whose role ends in 3 but sits at index 1 is
            // labeled Then 1.
            for (int i = 0; i < OutputSockets.Count; i++)
            {
                if (s.Equals(OutputSockets[i]))
                    return SequenceOutDefaultName + i;
            }

            return base.GetSocketName(s);
        }

        public override string GetSocketDescription(Socket s)
        {
            if (ThenExecOutputs.Exists(s.Equals) || s.Equals(ExecInput))
                return SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);

            return base.GetSocketDescription(s);
        }

        public bool CanRemoveSocket(Socket socket)
        {
            // Only numbered outputs qualify; the exec input never matches the prefix.
            return socket.FullRole.StartsWith(SequenceOutTag);
        }

        public bool CanRemoveAnySockets()
        {
            // With a minimum of two, this is true only when there are three or more outputs.
            return ThenExecOutputs.Count > MinimalSequenceOutSocketNumber;
        }

        /// <summary>
        /// Example: after the middle of roles 0, 1 and 2 is removed from the list, the remaining
        /// two are renamed 0 and 1 and OutputSockets is replaced with the list.
        /// </summary>
        public void UpdateOutputSockets()
        {
            for (int i = 0; i < ThenExecOutputs.Count; i++)
            {
                ThenExecOutputs[i].FullRole = SequenceOutTag + i;
            }

            OutputSockets.Clear();
            OutputSockets.AddRange(ThenExecOutputs);
        }
    }
}
