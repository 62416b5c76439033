/*
 * Holds the older form of the sequence input socket, whose default sequence is saved as a GUID and
 * resolved to a short name when loaded.
 */
namespace Genome.DataModel.AnimGraph.Sockets
{
  using System;
  using System.Xml.Linq;
  using ShortNames;
  using BelraLor.Graph;

  /// <inheritdoc />
  public sealed class AnimationSequenceInputSocket : InputSocket
  {
    /// <summary>
    /// Последовательность-значение по умолчанию
    /// </summary>
    public ShortName DefaultValue { get; set; } = ShortName.None;

    /// <inheritdoc />
    public AnimationSequenceInputSocket(string role) : base(role)
    {
    }

    /// <inheritdoc />
    public override void Clear()
    {
      base.Clear();
      // Clearing resets the default to no sequence, on top of whatever the base clear removes.
      DefaultValue = ShortName.None;
    }

    /// <inheritdoc />
    public override Socket Load(XElement item)
    {
      base.Load(item);
      // A missing attribute leaves the default unchanged. An empty GUID means no sequence; any
      // other GUID is looked up in the blueprint's sequences, which requires the owner node to sit
      // inside a graph before loading.
      if (item?.Attribute("default") != null)
      {
        var guid = new Guid(item.Attribute("default").Value);
        DefaultValue = guid == Guid.Empty
          ? ShortName.None
          : ((GenomeGraph)Owner.Owner).AnimationBlueprint.AnimationSequences.AnimationSequences[guid].ShortName;
      }

      return this;
    }
  }
}
