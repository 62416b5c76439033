/*
 * Base for graph nodes: it names each new node from its DefaultName attribute or else its type
 * name, allows only animation or event graphs as owners, and builds default socket descriptions.
 */
using System.Linq;
using Genome.DataModel.Attributes;
using Genome.DataModel.Resources;
using BelraLor.Graph;

namespace Genome.DataModel.CommonGraph.Nodes
{
	public abstract class Node : GraphItem
	{
		protected Node()
		{
			SetName();
		}

		protected Node(Node node)
			: base(node)
		{}

		public override Graph Owner
		{
			set
			{
				if (value != null && !(value is AnimGraph.AnimationGraph) &&
					!(value is EventGraph.EventGraph))
				{
					throw new System.InvalidOperationException("Only AnimationGraph or EventGraph can own a node");
				}

				base.Owner = value;
			}
		}

		#region Names

		private void SetName()
		{
			var type = GetType();
			var attributes = type.GetCustomAttributes(typeof(DefaultNameAttribute), false).OfType<DefaultNameAttribute>();
			var first = attributes.FirstOrDefault();
			Name = first != null ? first.DefaultName : type.Name;
		}

		#endregion

		#region Socket And Item Description

		public override string GetSocketDescription(Socket s)
		{
			// Uses the first space-separated word of FullRole as the resource key, so the role
			// "XParameterSocket 1" looks up "XParameterSocket". A null ResourceManager leaves only
			// the name and the line break.
			return s.Name + "\r\n" + SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);
		}

		#endregion
	}
}
