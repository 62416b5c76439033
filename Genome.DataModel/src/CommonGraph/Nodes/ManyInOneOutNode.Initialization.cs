/*
 * Base for nodes with a growable list of typed input sockets and one typed output socket. Both
 * constructors compute the role tags first, then fill Parameters and Result and add them to the
 * base socket lists. Load rebuilds the same references from the loaded sockets by matching role
 * tags. Each parameter role is the tag plus an index, so every parameter role still starts with
 * the tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.Resources;
using BelraLor.Graph;

namespace Genome.DataModel.CommonGraph.Nodes
{
	public abstract partial class ManyInOneOutNode<TInputSocket, TOutputSocket> : VariableInputSocketsNode
		where TInputSocket : InputSocket
		where TOutputSocket : OutputSocket
	{
		private const string parameterDefaultName = "";
		private const string resultDefaultName = "";

		private string parameterTag;
		private string resultTag;

		#region InputSockets and OutputSockets

		/// <summary>
		/// Only parameter sockets can be removed, and only while more than two exist. With 3
		/// parameters a removal is allowed and leaves 2, after which it is refused.
		/// </summary>
		public override bool CanRemoveSocket(InputSocket s)
		{
			return Parameters.Contains(s) && Parameters.Count > 2;
		}

		public List<TInputSocket> Parameters { get; }

		public TOutputSocket Result { get; private set; }

		#endregion

		#region Initializing and Cloning

		/// <summary>
		///   Initializes a new instance of the <see cref="ManyInOneOutNode&lt;TInputSocket, TOutputSocket&gt;"/> class.
		///   OnClone constructor.
		/// </summary>
		protected ManyInOneOutNode()
		{
			Parameters = new List<TInputSocket>();

			InitializeSocketRoles();

			// Starts with MinimalInputSocketCount (2) parameters, whose roles end in 0 and 1.
			for (int i = 0; i < MinimalInputSocketCount; i++)
			{
				Parameters.Add(CreateInputSocket(parameterTag + i));
			}

			InputSockets.AddRange(Parameters);

			Result = CreateOutputSocket(resultTag);
			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		/// <summary>
		///   Initializes a new instance of the <see cref="ManyInOneOutNode&lt;TInputSocket, TOutputSocket&gt;"/> class.
		///   Copy constructor.
		/// </summary>
		/// <param name="other">The source for copy.</param>
		protected ManyInOneOutNode(ManyInOneOutNode<TInputSocket, TOutputSocket> other)
			: base(other)
		{
			Parameters = new List<TInputSocket>();

			InitializeSocketRoles();

			// Copies each source parameter through the socket type's copy constructor, so the copy
			// keeps the source's count and order rather than the minimum.
			foreach (TInputSocket s in other.Parameters)
			{
				Parameters.Add(CreateInputSocket(s));
			}

			InputSockets.AddRange(Parameters);

			Result = CreateOutputSocket(other.Result);
			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		public override void Clear()
		{
			base.Clear();

			Parameters.Clear();
			Result = default(TOutputSocket);
		}

		public override GraphItem Load(XElement item)
		{
			base.Load(item);

			// Every input socket whose role starts with the parameter tag becomes a parameter, in
			// InputSockets order; Result must match its tag exactly or First throws.
			Parameters.AddRange(InputSockets.Where(s => s.FullRole.StartsWith(parameterTag))
				.Select(s => (TInputSocket)s));

			Result = (TOutputSocket)OutputSockets.First(s => s.FullRole == resultTag);

			return this;
		}

		#endregion

		#region SocketAndItemDescription

		public override string GetSocketDescription(Socket s)
		{
			for (int i = 0; i < Parameters.Count; i++)
			{
				if (s.Equals(Parameters[i]))
				{
					// Parameter + position char (A, B, C, ..)
					return string.Format(
						"{0}\r\n{1}", 
						Convert.ToChar(65 + i),
						s.GetType().Name.Replace("InputSocket", ""));
				}
			}

			if (s.Equals(Result))
			{
				return string.Format(
					"{0}\r\n{1}",
					SocketsTextDescriptions.ManyInOneOutNodeResultSocket,
					s.GetType().Name.Replace("OutputSocket", ""));
			}

			return base.GetSocketDescription(s);
		}

		public override string GetSocketName(Socket s)
		{
			for (int i = 0; i < Parameters.Count; i++)
			{
				if (s.Equals(Parameters[i]))
				{
					return parameterDefaultName;
				}
			}

			if (s.Equals(Result))
			{
				return resultDefaultName;
			}

			return base.GetSocketName(s);
		}

		#endregion
	}
}
