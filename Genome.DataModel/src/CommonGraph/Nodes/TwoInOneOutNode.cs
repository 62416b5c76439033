/*
 * Base for nodes with two typed input sockets, A and B, and one typed output socket. The
 * constructors derive three role tags from the runtime type name, create or copy the sockets, add
 * them to the base socket lists and assign this node as their owner. Load finds all three again by
 * exact tag. Descriptions and names use these typed references, and any other socket falls back to
 * Node.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.Resources;
using BelraLor.Graph;

namespace Genome.DataModel.CommonGraph.Nodes
{
	public abstract class TwoInOneOutNode<TInputSocket, TOutputSocket> : Node
		where TInputSocket : InputSocket
		where TOutputSocket : OutputSocket
	{
		private const string parameterADefaultName = "";
		private const string parameterBDefaultName = "";
		private const string resultDefaultName = "";

		private string parameterATag;
		private string parameterBTag;
		private string resultTag;

		#region InputSockets and OutputSockets

		public TInputSocket ParameterA { get; private set; }
		
		public TInputSocket ParameterB { get; private set; }
		
		public TOutputSocket Result { get; private set; }

		#endregion

		#region Initializing and Cloning
		
		/// <summary>
		///   Initializes a new instance of the <see cref="TwoInOneOutNode&lt;TInputSocket, TOutputSocket&gt;"/> class.
		///   OnClone constructor.
		/// </summary>
		protected TwoInOneOutNode()
		{
			// The tags must exist before any socket is created. For a type named N they are
			// "NParameterASocket", "NParameterBSocket" and "NResultSocket".
			InitializeSocketRoles();
			
			ParameterA = CreateInputSocket(parameterATag);
			ParameterB = CreateInputSocket(parameterBTag);
			
			// ParameterA is added before ParameterB, so InputSockets holds them in that order.
			InputSockets.Add(ParameterA);
			InputSockets.Add(ParameterB);

			Result = CreateOutputSocket(resultTag);
			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		/// <summary>
		///   Initializes a new instance of the <see cref="TwoInOneOutNode&lt;TInputSocket, TOutputSocket&gt;"/> class.
		///   Copy constructor.
		/// </summary>
		/// <param name="other">The source for copy.</param>
		protected TwoInOneOutNode(TwoInOneOutNode<TInputSocket, TOutputSocket> other)
			: base(other)
		{
			InitializeSocketRoles();
			
			// Copies go through the socket types' own copy constructors, and no new Id is assigned
			// here, unlike the role-based overloads.
			ParameterA = CreateInputSocket(other.ParameterA);
			ParameterB = CreateInputSocket(other.ParameterB);

			InputSockets.Add(ParameterA);
			InputSockets.Add(ParameterB);

			Result = CreateOutputSocket(other.Result);
			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		public override void Clear()
		{
			base.Clear();

			// After base.Clear the three typed references stay null until Load or a constructor
			// sets them again.
			ParameterA = default(TInputSocket);
			ParameterB = default(TInputSocket);
			Result = default(TOutputSocket);
		}

		public override GraphItem Load(XElement item)
		{
			base.Load(item);

			// Each lookup needs a socket whose role equals its tag exactly. First throws
			// InvalidOperationException if any of the three is absent.
			ParameterA = (TInputSocket)InputSockets.First(s => s.FullRole == parameterATag);
			ParameterB = (TInputSocket)InputSockets.First(s => s.FullRole == parameterBTag);
			Result = (TOutputSocket)OutputSockets.First(s => s.FullRole == resultTag);

			return this;
		}

		#endregion

		#region SocketAndItemDescription

		public override string GetSocketDescription(Socket s)
		{
			if (s.Equals(ParameterA))
			{
				// Yields the resource text, a line break, then the socket type name without
				// "InputSocket", for example "Vector3" for a Vector3InputSocket.
				return string.Format(
					"{0}\r\n{1}",
					SocketsTextDescriptions.TwoInOneOutNodeParameterASocket,
					s.GetType().Name.Replace("InputSocket", ""));
			}

			if (s.Equals(ParameterB))
			{
				return string.Format(
					"{0}\r\n{1}",
					SocketsTextDescriptions.TwoInOneOutNodeParameterBSocket,
					s.GetType().Name.Replace("InputSocket", ""));
			}

			if (s.Equals(Result))
			{
				return string.Format(
					"{0}\r\n{1}",
					SocketsTextDescriptions.TwoInOneOutNodeResultSocket,
					s.GetType().Name.Replace("OutputSocket", ""));
			}
			
			return base.GetSocketDescription(s);
		}

		public override string GetSocketName(Socket s)
		{
			// Both parameter sockets return the empty default name, and any other socket goes to
			// the base.
			if (s.Equals(ParameterA))
			{
				return parameterADefaultName;
			}
			
			if (s.Equals(ParameterB))
			{
				return parameterADefaultName;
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
			parameterATag = string.Format("{0}ParameterASocket", GetType().Name);
			parameterBTag = string.Format("{0}ParameterBSocket", GetType().Name);
			resultTag = string.Format("{0}ResultSocket", GetType().Name);
		}
		
		/// <summary>
		/// Activator.CreateInstance requires a public constructor on the socket type that takes one
		/// string. Each socket built from a role gets a fresh Guid.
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
