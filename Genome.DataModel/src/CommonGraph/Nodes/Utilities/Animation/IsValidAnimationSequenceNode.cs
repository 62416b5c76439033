/*
 * Declares a graph node that takes one animation-sequence input and gives one boolean output, and
 * keeps both sockets reachable through typed properties. Each socket is found by a fixed role tag,
 * and this is how the node stays consistent across its three ways of coming into being: fresh
 * construction, cloning and loading from XML. The fresh constructor creates the sockets with new
 * Ids. The copy constructor builds them from the source node's sockets. Load looks them up again
 * by role after the base class has read the element. The socket name and description lookups
 * compare against the same two properties.
 */
using System;
using System.Linq;

using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;

using BelraLor.Graph;

namespace Genome.DataModel.CommonGraph.Nodes.Utilities.Animation
{
	[GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
	[Category("Checks")]
	[DefaultName("Is Valid")]
	public sealed class IsValidAnimationSequenceNode : Node
	{
		/// <summary>
		/// Role tags: Load finds the sockets again by matching FullRole against these exact
		/// strings, so renaming a tag makes previously saved graphs fail to load.
		/// </summary>
		private const string AnimationSequenceTag = "IsValidAnimationSequenceNodeAnimationSequenceSocket";
		private const string ResultTag = "IsValidAnimationSequenceNodeResultSocket";

		private const string AnimationSequenceDefaultName = "Animation Sequence";
		private const string ResultDefaultName = "Result";

		public AnimationSequenceInputSocket AnimationSequence { get; private set; }
		public BooleanOutputSocket Result { get; private set; }

		public override string TextDescription
		{
			get
			{
				return Genome.DataModel.Resources.GraphItemsTextDescriptions.IsValidAnimationSequenceNodeDescription;
			}
		}

		/// <summary>
		/// Each socket gets a fresh Guid. The owner is assigned only after both sockets are in
		/// their lists, so both are present when AssignOwnerToSockets runs.
		/// </summary>
		public IsValidAnimationSequenceNode()
		{
			AnimationSequence = new AnimationSequenceInputSocket(AnimationSequenceTag) { Id = Guid.NewGuid() };

			InputSockets.Add(AnimationSequence);

			Result = new BooleanOutputSocket(ResultTag) { Id = Guid.NewGuid() };

			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		/// <summary>
		/// Passes the source node's sockets to the socket constructors and adds the results to this
		/// node's own lists, so the clone's properties point at its own socket objects.
		/// </summary>
		public IsValidAnimationSequenceNode(IsValidAnimationSequenceNode branchNode)
			: base(branchNode)
		{
			AnimationSequence = new AnimationSequenceInputSocket(branchNode.AnimationSequence);

			InputSockets.Add(AnimationSequence);

			Result = new BooleanOutputSocket(branchNode.Result);

			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		public override GraphItem Clone()
		{
			return new IsValidAnimationSequenceNode(this);
		}

		/// <summary>
		/// After Clear both properties are null, so GetSocketName and GetSocketDescription no
		/// longer match them and fall through to the base class.
		/// </summary>
		public override void Clear()
		{
			base.Clear();

			AnimationSequence = null;
			Result = null;
		}

		/// <summary>
		/// First throws InvalidOperationException when no socket has the expected role, and the
		/// cast throws when the socket found is of another type.
		/// </summary>
		public override GraphItem Load(System.Xml.Linq.XElement item)
		{
			base.Load(item);
            
			AnimationSequence =
				(AnimationSequenceInputSocket)InputSockets.First(s => s.FullRole == AnimationSequenceTag);
			Result = (BooleanOutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);

			return this;
		}

		public override string GetSocketName(Socket s)
		{
			if (s.Equals(AnimationSequence)) return AnimationSequenceDefaultName;
			if (s.Equals(Result)) return ResultDefaultName;

			return base.GetSocketName(s);
		}
        
		public override string GetSocketDescription(Socket s)
		{
			// The resource key is the FullRole text up to its first space; for example, "A B"
			// looks up "A". A role with no space is used whole, and a null ResourceManager yields
			// null.
			if (s.Equals(AnimationSequence) || s.Equals(Result)) return SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);

			return base.GetSocketDescription(s);
		}
	}
}
