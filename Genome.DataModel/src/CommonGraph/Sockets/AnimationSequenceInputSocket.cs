/*
 * Input end of an animation-sequence connection. Its default, used as a ShortName, is stored in
 * XML as a Guid. Load resolves that Guid first against the owning graph's animation sequences and
 * then through ShortNameListManager, and Save writes the Id back. So the socket must already
 * belong to a node inside a GenomeGraph before Load runs.
 */
using System;
using System.Xml.Linq;

using BelraLor.Graph;
using Genome.DataModel.CommonGraph.Links;
using Genome.DataModel.EventGraph;
using Genome.DataModel.Attributes;
using Genome.DataModel.ShortNames;

namespace Genome.DataModel.CommonGraph.Sockets
{
    [CounterpartSocketType(typeof(AnimationSequenceOutputSocket))]
    public sealed class AnimationSequenceInputSocket : InputSocket
    {
		public ShortName DefaultValue { get; set; } = ShortName.None;

		public AnimationSequenceInputSocket(string role)
			: base(role)
		{
		}

		public AnimationSequenceInputSocket(AnimationSequenceInputSocket animationSequenceInputSocket) 
            : base(animationSequenceInputSocket)
        {
			DefaultValue = animationSequenceInputSocket.DefaultValue;
		}

		public override void Clear()
		{
			base.Clear();
			DefaultValue = ShortName.None;
		}

		public override Socket Load(XElement item)
		{
            base.Load(item);
			if (item?.Attribute("default") != null)
			{
				Guid id = new Guid(item.Attribute("default").Value);

				// The owner's owner must be a GenomeGraph, or this cast throws
				// InvalidCastException.
				var sequences = ((GenomeGraph)Owner.Owner).AnimationBlueprint.AnimationSequences.AnimationSequences;

				DefaultValue = ShortName.None;
				// An empty Guid leaves the default at ShortName.None. An id that is not among the
				// graph's sequences is still resolved by the manager.
				if (id != Guid.Empty)
				{
					if (sequences.ContainsKey(id))
					{
						DefaultValue = sequences[id].ShortName;
					}
					else
					{
						DefaultValue = ShortNameListManager.Instance.GetShortName(id);
					}
				}


			}
			return this;

		}

		public override XElement Save()
		{
            var node = base.Save();
			if (DefaultValue != null)
			{
				node.Add(new XAttribute("default", DefaultValue.Id));
			}
			return node;
		}

		public override Connection CreateConnection()
		{
			return new AnimationSequenceLink(Owner.Owner)
			{
				End = this
			};
		}

		public override bool CanConnectTo(Socket other)
		{
			return base.CanConnectTo(other) && other is AnimationSequenceOutputSocket;
		}
	}
}
