/*
 * Builds the role tags and socket instances for ManyInOneOutNode through reflection.
 */
using System;
using Genome.DataModel.CommonGraph.Sockets;
using BelraLor.Graph;

namespace Genome.DataModel.CommonGraph.Nodes
{
	public abstract partial class ManyInOneOutNode<TInputSocket, TOutputSocket>
	{
		#region Initializing and Cloning

		private void InitializeSocketRoles()
		{
			// The tags come from the runtime type name. The parameter tag ends in a space, so an
			// appended index gives a role like "…ParameterSocket 2", and Node.GetSocketDescription
			// splits that back to the bare tag.
			parameterTag = string.Format("{0}ParameterSocket ", GetType().Name);
			resultTag = string.Format("{0}ResultSocket", GetType().Name);
		}

		private TInputSocket CreateInputSocket(string fullRole)
		{
			// Activator needs a public constructor on the socket type that takes one string, or
			// the socket itself in the copy overloads; otherwise it throws at run time.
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
