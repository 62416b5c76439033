/*
 * Converts one animation sequence to and from an "animation_sequence" XML element. A sequence
 * holds its own id, a short name looked up in the shared ShortNameListManager list, and a resource
 * id. Load checks the element name, resets the fields, fills them from attributes and returns this
 * so it can be chained after construction. Save writes the same attributes plus a category value
 * that Load never reads back.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Genome.DataModel.ShortNames;

namespace Genome.DataModel.AnimationSequences
{
    public sealed class AnimationSequence
    {
        public const string Tag = "animation_sequence";
        public const string IdTag = "id";
        private const string ShortNameTag = "name";
        private const string ShortNameCategory = "category";
        private const string ShortNameIdTag = "name_id";
        private const string ResourceIdTag = "default";
        /// <summary>
        /// A new instance gets a fresh Id, and Load overwrites it with the stored one.
        /// </summary>
        public Guid Id { get; set; } = System.Guid.NewGuid();
        public ShortName ShortName { get; set; } = ShortName.None;
        public Guid ResourceId { get; set; } = Guid.Empty;

        /// <summary>
        /// Load calls this first, so if a later parse throws, the instance keeps these empty values
        /// instead of its earlier ones.
        /// </summary>
        private void Clear()
        {
            Id = Guid.Empty;
            ShortName = ShortName.None;
            ResourceId = Guid.Empty;
        }

        public AnimationSequence Load(XElement item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            if (item.Name.ToString() != Tag)
            {
                throw new InvalidDataException("Cannot load an animation blueprint because item name is invalid");
            }

            Clear();

            // Guid.Parse throws on a malformed id, and a missing id attribute fails earlier on
            // .Value.
            Id = Guid.Parse(item.Attribute(IdTag).Value);

            var nameId = Guid.Empty;

            // name_id is optional. If it is absent, nameId stays Guid.Empty and the lookup below
            // falls back to the name attribute. If it is present but not a Guid, loading stops
            // here.
            if (item.Attribute(ShortNameIdTag) != null && !Guid.TryParse(item.Attribute(ShortNameIdTag).Value, out nameId))
            {
                throw new InvalidDataException("Cannot load an animation blueprint because item id is invalid");
            }

            // An id match is preferred. A name_id whose value matches no list entry gives null and
            // so becomes None, without falling back to the name. The name fallback needs the name
            // attribute to exist.
            var ShortName = nameId != Guid.Empty
                            ? ShortNameListManager.Instance.Names.FirstOrDefault(shortName => shortName.Id == nameId)
                            : ShortNameListManager.Instance.Names.FirstOrDefault(
                shortName => shortName.Name == item.Attribute(ShortNameTag).Value);

            if (ShortName == null)
            {
                ShortName = ShortName.None;
            }

            this.ShortName = ShortName;

            // new Guid(string) throws when the default attribute is missing or is not a valid
            // Guid.
            this.ResourceId = new Guid(item.Attribute(ResourceIdTag).Value);

            return this;
        }

        /// <summary>
        /// The category is Owner.Owner.Reference, or -1 when either owner is null, so a short name
        /// with no owners still saves.
        /// </summary>
        public XElement Save()
        {
            return new XElement(
                AnimationSequence.Tag,
                new XAttribute(ShortNameTag, ShortName.Name),
                new XAttribute(ShortNameCategory, ShortName.Owner?.Owner?.Reference ?? -1),
                new XAttribute(ShortNameIdTag, ShortName.Id),
                new XAttribute(AnimationSequence.IdTag, Id.ToString()),
                new XAttribute(AnimationSequence.ResourceIdTag, ResourceId.ToString()));
        }
    }
}
