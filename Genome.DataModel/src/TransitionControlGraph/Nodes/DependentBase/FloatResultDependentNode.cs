/*
 * Gives dependent nodes one float output socket whose role tag comes from the concrete node's type
 * name. Each constructor creates that socket with a fresh Id and registers it in OutputSockets.
 * Load then points Result at the loaded socket carrying the same tag, and GetSocketName labels it
 * with ResultDefaultName.
 */
namespace Genome.DataModel.TransitionControlGraph.Nodes.DependentBase
{
    using Genome.DataModel.CommonGraph.Sockets;
    using BelraLor.Graph;
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Xml.Linq;

    public abstract class FloatResultDependentNode : DependentNode
    {
        protected virtual string ResultDefaultName { get; } = "Return Value";
        public FloatOutputSocket Result { get; protected set; }
        private readonly string resultTag;

        protected FloatResultDependentNode()
        {
            // GetType returns the runtime type, so a subclass named FooNode gets the tag
            // "FooNodeResultSocket", which keeps tags distinct per node type.
            this.resultTag = $"{base.GetType().Name}ResultSocket";
            this.InitializeResultSocket();
        }

        protected FloatResultDependentNode(FloatResultDependentNode node) : base(node)
        {
            this.resultTag = $"{base.GetType().Name}ResultSocket";
            this.Result = new FloatOutputSocket(node.Result);
            this.InitializeResultSocket();
        }

        /// <summary>
        /// Each call adds another socket to OutputSockets, so it runs once per instance. The copy
        /// constructor also calls it, so a clone gets its own socket Id rather than the source's.
        /// </summary>
        public void InitializeResultSocket()
        {
            this.Result = new FloatOutputSocket(this.resultTag) { Id = Guid.NewGuid() };
            base.OutputSockets.Add(this.Result);
            base.AssignOwnerToSockets();
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);
            // First throws InvalidOperationException when no output socket carries this node's
            // role tag.
            this.Result = (FloatOutputSocket) base.OutputSockets.First<OutputSocket>(s => (s.FullRole == this.resultTag));
            return this;
        }

        public override string GetSocketName(Socket s)
        {
            if (s.Equals(this.Result))
            {
                return this.ResultDefaultName;
            }
            return base.GetSocketName(s);
        }
    }

    /// <summary>
    /// Float-result dependent node whose dependence source is an item of type T.
    /// </summary>
    public abstract class FloatResultDependentNode<T> : FloatResultDependentNode where T : class
    {
        protected FloatResultDependentNode()
        {
        }

        protected FloatResultDependentNode(FloatResultDependentNode<T> node) : base(node)
        {
        }
    }
}
