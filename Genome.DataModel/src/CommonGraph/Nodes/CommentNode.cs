using Genome.DataModel.Attributes;
using BelraLor.Graph;

namespace Genome.DataModel.CommonGraph.Nodes
{
	/// <summary>
	/// The attributes decide which graphs offer this node, the menu category it appears under, and
	/// the name Node.SetName assigns.
	/// </summary>
	[GraphItemUsage(GraphTypes.AllGraphs)]
	[Category("Miscellaneous")]
	[DefaultName("Comment Node")]
	public sealed class CommentNode : CommentGraphItem
	{
		/// <summary>
		///   Initializes a new instance of the <see cref="CommentNode"/> class.
		///   OnClone constructor.
		/// </summary>
		public CommentNode()
		{}
		
		/// <summary>
		/// Copy constructor used by Clone.
		/// </summary>
		public CommentNode(CommentNode other)
			: base(other)
		{}

		public override GraphItem Clone()
		{
			return new CommentNode(this);
		}
	}
}
