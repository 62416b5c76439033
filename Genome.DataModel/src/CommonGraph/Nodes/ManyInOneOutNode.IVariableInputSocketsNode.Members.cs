/*
 * A new parameter socket is numbered by the current count, so with two parameters it gets index 2,
 * but it is added nowhere. UpdateInputSockets rebuilds Parameters from InputSockets and renumbers
 * roles 0, 1, 2 in that order.
 */
using System;
using System.Linq;
using Genome.DataModel.CommonGraph.Sockets;
using BelraLor.Graph;

namespace Genome.DataModel.CommonGraph.Nodes
{
	public partial class ManyInOneOutNode<TInputSocket, TOutputSocket>
	{
		public override InputSocket CreateInputSocket()
		{
			return CreateInputSocket(parameterTag + Parameters.Count);
		}

		public override void UpdateInputSockets()
		{
			Parameters.Clear();
			Parameters.AddRange(InputSockets.OfType<TInputSocket>());

			for (int i = 0; i < Parameters.Count; i++)
			{
				Parameters.ElementAt(i).FullRole = parameterTag + i;
			}
		}
	}
}
