/*
 * Provides the shared base of state machine nodes: a default name taken from the DefaultName
 * attribute, an owner restricted to StateMachineGraph, and one optional TransitionSocket. That
 * socket is added to AllSockets and is written to and read back from XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.Attributes;
using Genome.DataModel.StateMachine.Sockets;
using BelraLor.Graph;

namespace Genome.DataModel.StateMachine.States
{
    /// <summary>
    /// Base class for all states located on a state machine graph
    /// </summary>
    public abstract class BaseState : GraphItem
    {
        protected const string SocketTag = "TransitionSocket";

        #region .ctor
        protected BaseState()
        {
            // Runs before any derived constructor body, so derived members such as Socket are
            // still unset here.
            SetName();
        }

        protected BaseState(BaseState baseState) : base(baseState)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Property that indicated on which graph is this item
        /// </summary>
        public override Graph Owner
        {
            get { return base.Owner; }

            set
            {
                // Null is let through so a state can be detached; any other graph type throws.
                if (value != null && !(value is StateMachineGraph)) throw new InvalidOperationException("Only StateMachineGraph can be the owner on the state");
                
                base.Owner = value;
            }
        }

        public TransitionSocket Socket { get; protected set; }

        #endregion
        
        public override List<Socket> AllSockets
        {
            get
            {
                List<Socket> sockets = base.AllSockets;
                if (Socket != null)
                    sockets.Add(Socket);
                return sockets;
            }
        }

        #region PublicMethods

        public override void Clear()
        {
            base.Clear();

            Socket = null;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);
            XElement socketElement = item.Element("socket");
            if (socketElement == null)
                return this;
            // The second argument, true, makes an unresolvable type name throw instead of
            // returning null.
            Type socketType = Type.GetType(socketElement.Attribute("full_type").Value, true);
            // full_role is passed as the single constructor argument, matching the (string role)
            // constructors of the socket types.
            var newSocket = (TransitionSocket)Activator.CreateInstance(socketType, socketElement.Attribute("full_role").Value);
            Socket = (TransitionSocket)newSocket.Load(socketElement);

            AssignOwnerToSocket();
            return this;
        }

        public override XElement Save()
        {
            var node = base.Save();

            if (Socket != null)
                node.Add(this.Socket.Save());

            return node;
        }
        #endregion

        protected void AssignOwnerToSocket()
        {
            // Throws if Socket is still null, so callers must set Socket first.
            Socket.Owner = this;
        }

        private void SetName()
        {
            var type = GetType();
            DefaultNameAttribute name = type.GetCustomAttributes(typeof(DefaultNameAttribute), false).OfType<DefaultNameAttribute>().FirstOrDefault();
            // With inherit set to false only the attribute on the exact type counts: EntryState,
            // with DefaultName("Entry"), gets "Entry", and a type without the attribute gets its
            // class name.
            Name = name?.DefaultName ?? type.Name;
        }

        public override string GetSocketDescription(Socket s)
        {
            return string.Empty;
        }
    }
}
