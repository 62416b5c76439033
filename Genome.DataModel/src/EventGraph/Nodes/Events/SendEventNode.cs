/*
 * Concrete outgoing event node with the default name "Send Event" and the category "Events". It
 * starts with SendEvent.None as its event and includes that event's name in its component name.
 * Its ExecInput gets an empty label and a description taken from resources.
 */
using BelraLor.Graph;

using Genome.DataModel.EventGraph.Sockets;
using Genome.DataModel.Events;
using Genome.DataModel.Attributes;
using Genome.DataModel.Resources;

namespace Genome.DataModel.EventGraph.Nodes.Events
{
    [DefaultName("Send Event")]
    [Category("Events")]
    public sealed class SendEventNode : OutgoingEventNode
    {
        public override string BlueprintComponentName
        {
            get
            {
                // For a node named "Send Event" and an event named "Footstep", this gives "Send
                // Event Footstep".
                return Name + " " + EventValue.Name;
            }
        }

        public override string TextDescription
        {
            get
            {
                return GraphItemsTextDescriptions.SendEventNodeDescription;
            }
        }

        public SendEventNode()
            : base()
        {
            // Set after the base constructor has already built the ExecInput and the parameter
            // sockets.
            EventValue = SendEvent.None;
        }

        public SendEventNode(SendEventNode node)
            : base(node)
        {
        }

        public override GraphItem Clone()
        {
            return new SendEventNode(this);
        }

        public override void Clear()
        {
            base.Clear();
            EventValue = SendEvent.None;
        }

        public override string GetSocketName(Socket s)
        {
            if(s.Equals(ExecInput))
            {
                return string.Empty;
            }

            return base.GetSocketName(s);
        }

        public override string GetSocketDescription(Socket s)
        {
            if (s.Equals(ExecInput))
            {
                // The key is the first space-separated word of FullRole; for "ExecInputSocket"
                // that is the whole string. The result is null when ResourceManager is null.
                return SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);
            }

            return base.GetSocketDescription(s);
        }
    }
}
