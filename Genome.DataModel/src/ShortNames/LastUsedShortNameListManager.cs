/*
 * Keeps one shared, most-recent-first list of at most ten short name ids, created on first use of
 * Instance. AddName moves an id to the front and trims the tail. Save writes the list as one
 * element with a child per id, and Load replaces the list from such an element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Genome.DataModel.ShortNames
{
    /// <summary>
    /// Ids of the short names used most recently, newest first, kept in the editor settings.
    /// </summary>
    public sealed class LastUsedShortNameListManager
    {
        private const int MaxCount = 10;
        private const string NameTag = "name";
        private const string IdTag = "id";

        private static LastUsedShortNameListManager instance;

        public static LastUsedShortNameListManager Instance => instance ?? (instance = new LastUsedShortNameListManager());

        private LastUsedShortNameListManager()
        {
        }

        public string EnclosingNodeName => "recent_short_names";

        private readonly List<Guid> nameIds = new List<Guid>();

        public void AddName(Guid id)
        {
            // Removing first makes a repeated id move to the front instead of appearing twice.
            // Example: with ten ids, a new one makes eleven after Insert, and RemoveRange(10, 1)
            // drops the oldest; re-adding a listed id keeps the count at ten.
            nameIds.Remove(id);
            nameIds.Insert(0, id);
            if (nameIds.Count > MaxCount)
            {
                nameIds.RemoveRange(MaxCount, nameIds.Count - MaxCount);
            }
        }

        public void Load(XElement item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));

            nameIds.Clear();
            foreach (var element in item.Elements(NameTag))
            {
                Guid id;
                // Children with no id attribute, or with text Guid.TryParse rejects, are skipped;
                // the rest are kept in file order and are not trimmed to MaxCount.
                if (element.Attribute(IdTag) != null && Guid.TryParse(element.Attribute(IdTag).Value, out id))
                {
                    nameIds.Add(id);
                }
            }
        }

        public XElement Save()
        {
            return new XElement(EnclosingNodeName, nameIds.Select(id => new XElement(NameTag, new XAttribute(IdTag, id))));
        }
    }
}
