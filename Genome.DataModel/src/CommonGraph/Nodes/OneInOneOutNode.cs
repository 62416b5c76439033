/*
 * Base for nodes with exactly one typed input socket and one typed output socket. The constructors
 * derive role tags from the runtime type name, create or copy the two sockets, add them to the
 * base socket lists and assign this node as their owner. Load finds the sockets again by those
 * exact tags. Descriptions and names come from these typed references, and any other socket falls
 * back to Node.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.Resources;
using BelraLor.Graph;

namespace Genome.DataModel.CommonGraph.Nodes
{
	public abstract class OneInOneOutNode<TInputSocket, TOutputSocket> : Node
		where TInputSocket : InputSocket
		where TOutputSocket : OutputSocket
	{
		private const string parameterDefaultName = "";
		private const string resultDefaultName = "";

		private string parameterTag;
		private string resultTag;

		#region InputSockets and OutputSockets

		public TInputSocket Parameter { get; private set; }
		
		public TOutputSocket Result { get; private set; }

		#endregion

		#region Initializing and Cloning
		
		/// <summary>
		///   Initializes a new instance of the <see cref="OneInOneOutNode&lt;TInputSocket, TOutputSocket&gt;"/> class.
		///   OnClone constructor.
		/// </summary>
		protected OneInOneOutNode()
		{
			// The tags must exist before the sockets are created. For a type named N they are
			// "NParameterSocket" and "NResultSocket", with no index suffix.
			InitializeSocketRoles();
			
			Parameter = CreateInputSocket(parameterTag);
			InputSockets.Add(Parameter);

			Result = CreateOutputSocket(resultTag);
			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		/// <summary>
		///   Initializes a new instance of the <see cref="OneInOneOutNode&lt;TInputSocket, TOutputSocket&gt;"/> class.
		///   Copy constructor.
		/// </summary>
		/// <param name="other">The source for copy.</param>
		protected OneInOneOutNode(OneInOneOutNode<TInputSocket, TOutputSocket> other)
			: base(other)
		{
			InitializeSocketRoles();
			
			// Copies go through the socket types' own copy constructors, and no new Id is assigned
			// here, unlike the role-based overloads.
			Parameter = CreateInputSocket(other.Parameter);
			InputSockets.Add(Parameter);

			Result = CreateOutputSocket(other.Result);
			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		public override void Clear()
		{
			base.Clear();

			// After base.Clear the typed references stay null until Load or a constructor sets
			// them again.
			Parameter = default(TInputSocket);
			Result = default(TOutputSocket);
		}

		public override GraphItem Load(XElement item)
		{
			base.Load(item);

			// Roles must match exactly, using tags built from this same type name. First throws
			// InvalidOperationException when no socket has the tag.
			Parameter = (TInputSocket)InputSockets.First(s => s.FullRole == parameterTag);
			Result = (TOutputSocket)OutputSockets.First(s => s.FullRole == resultTag);

			return this;
		}

		#endregion

		#region SocketAndItemDescription

		public override string GetSocketDescription(Socket s)
		{
			if (s.Equals(Parameter))
			{
				// Yields the resource text, a line break, then the socket type name without
				// "InputSocket", for example "Vector3" for a Vector3InputSocket.
				return string.Format(
					"{0}\r\n{1}",
					SocketsTextDescriptions.OneInOneOutNodeParameterSocket,
					s.GetType().Name.Replace("InputSocket", ""));
			}

			if (s.Equals(Result))
			{
				return string.Format(
					"{0}\r\n{1}",
					SocketsTextDescriptions.OneInOneOutNodeResultSocket,
					s.GetType().Name.Replace("OutputSocket", ""));
			}
			
			return base.GetSocketDescription(s);
		}

		public override string GetSocketName(Socket s)
		{
			// This node's own sockets get an empty name, and any other socket falls through to the
			// base.
			if (s.Equals(Parameter))
			{
				return parameterDefaultName;
			}

			if (s.Equals(Result))
			{
				return resultDefaultName;
			}

			return base.GetSocketName(s);
		}

		#endregion

		#region Private methods

		private void InitializeSocketRoles()
		{
			parameterTag = string.Format("{0}ParameterSocket", GetType().Name);
			resultTag = string.Format("{0}ResultSocket", GetType().Name);
		}
		
		/// <summary>
		/// Activator.CreateInstance requires a public constructor on the socket type that takes a
		/// single string. Each socket built from a role gets a fresh Guid.
		/// </summary>
		private TInputSocket CreateInputSocket(string fullRole)
		{
			TInputSocket socket = (TInputSocket)Activator.CreateInstance(typeof(TInputSocket), new object[] { fullRole });

			socket.Id = Guid.NewGuid();

			return socket;
		}

		private TOutputSocket CreateOutputSocket(string fullRole)
		{
			TOutputSocket socket = (TOutputSocket)Activator.CreateInstance(typeof(TOutputSocket), new object[] { fullRole });

			socket.Id = Guid.NewGuid();

			return socket;
		}

		private TInputSocket CreateInputSocket(TInputSocket otherSocket)
		{
			return (TInputSocket)Activator.CreateInstance(typeof(TInputSocket), new object[] { otherSocket });
		}

		private TOutputSocket CreateOutputSocket(TOutputSocket otherSocket)
		{
			return (TOutputSocket)Activator.CreateInstance(typeof(TOutputSocket), new object[] { otherSocket });
		}

		#endregion
	}
}
