/*
 * Base of all events: holds an id and a name, and reads and writes them as an XML event element
 * that records the concrete type under two names.
 */
using System;
using System.Xml.Linq;

namespace Genome.DataModel.Events
{
    public abstract class Event
    {
        #region Статические поля

        public const string IdTag = "id";
        private const string NameTag = "name";
        public const string Tag = "event";
        public const string FullTypeTag = "full_type";
        public const string TypeTag = "type";

        #endregion

        #region Свойства

        public abstract bool IsNone { get; }

        public Guid Id { get; protected set;}

        public string Name { get; protected set; }

        #endregion

        #region Методы

        /// <summary>
        /// Attributes are optional, so a missing id or name leaves the current value. An id that is
        /// present must parse as a Guid, or FormatException is thrown.
        /// </summary>
        public virtual Event Load(XElement item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            if (item.Attribute(IdTag) != null)
            {
                Id = Guid.Parse(item.Attribute(IdTag).Value);
            }
            if (item.Attribute(NameTag) != null)
            {
                Name = item.Attribute(NameTag).Value;
            }
            return this;
        }

        public virtual XElement Save()
        {
            // Writes both the short type name and the assembly-qualified name; EventContainer
            // reads full_type first and uses type only when full_type is absent.
            return new XElement(Tag,
                new XAttribute(IdTag, Id.ToString()),
                new XAttribute(NameTag, Name),
                new XAttribute(TypeTag, GetType().Name),
                new XAttribute(FullTypeTag, GetType().AssemblyQualifiedName));
        }

        #endregion
    }
}
