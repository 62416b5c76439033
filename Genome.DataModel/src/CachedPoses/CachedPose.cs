/*
 * Stores a cached pose as a "cached_pose" element with its id and name as attributes. Save writes
 * that element, and Load reads one back into this object, returning the same instance so that a
 * new pose can be created and loaded in one expression.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace Genome.DataModel.CachedPoses
{
    /// <summary>
    /// A named pose saved by a "New Save cached pose" node and read by "Use cached pose" nodes.
    /// </summary>
    public sealed class CachedPose
    {
        public const string Tag = "cached_pose";
        private const string IdTag = "id";
        private const string NameTag = "name";

        /// <summary>
        /// A new pose gets a fresh Guid, which Load replaces with the stored one.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name { get; set; } = string.Empty;

        public CachedPose Load(XElement item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            if (item.Name.ToString() != Tag)
                throw new InvalidDataException("Cannot load a cached pose because item is invalid");

            // Guid.Parse throws FormatException when the id attribute does not hold a Guid.
            Id = Guid.Parse(item.Attribute(IdTag).Value);
            Name = item.Attribute(NameTag).Value;
            return this;
        }

        public XElement Save()
        {
            return new XElement(Tag, new XAttribute(IdTag, Id.ToString()), new XAttribute(NameTag, Name));
        }
    }
}
