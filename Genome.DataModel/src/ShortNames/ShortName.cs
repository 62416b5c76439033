using System;
using System.IO;
using System.Xml.Linq;

namespace Genome.DataModel.ShortNames
{
    /// <summary>
    /// A short animation name from the short name list, identified by its Id and held by the
    /// container of its category (no container for ShortName.None).
    /// </summary>
    public sealed class ShortName
    {
        public const string Tag = "short_name";
        private const string IdTag = "id";
        private const string NameTag = "name";

        /// <summary>
        /// Stands for "no animation"; its Id is Guid.Empty.
        /// </summary>
        public static readonly ShortName None = new ShortName { Id = Guid.Empty, Name = "None" };

        public Guid Id { get; private set; }

        public string Name { get; private set; }

        public ShortNameContainer Owner { get; set; }

        public bool IsNone => Id == None.Id;

        /// <summary>
        /// The name preceded by the name of its category, if it has one.
        /// </summary>
        public string FullName => Owner?.Owner != null ? Owner.Owner.Name + "/" + Name : Name;

        public ShortName Load(XElement item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            if (item.Name.ToString() != Tag || item.Attribute(IdTag) == null || item.Attribute(NameTag) == null)
                throw new InvalidDataException("Cannot load a short name because item is invalid");

            Id = Guid.Parse(item.Attribute(IdTag).Value);
            Name = item.Attribute(NameTag).Value;
            return this;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
