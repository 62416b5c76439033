/*
 * Keeps one lazily created, shared event container and refills it from every "events" element
 * nested at any depth under a given XML element.
 */
using System;
using System.Xml.Linq;
using Genome.DataModel.Events;

namespace Genome.DataModel
{
    public class EventManager
    {
        #region Singleton
        private EventManager()
        {
        }
        private static EventManager instance;
        public static EventManager Instance => instance ?? (instance = new EventManager());
        #endregion
        public EventContainer Events { get; } = new EventContainer();
        public bool IsLoaded { get; private set; }
        public void Load(XElement item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            // Clearing first makes each call replace earlier content rather than append to it.
            Events.Clear();
            IsLoaded = false;
            foreach (var events in item.Descendants("events"))
            {
                Events.Load(events);
            }
            // Set only after all blocks load, so an exception from Events.Load leaves IsLoaded
            // false.
            IsLoaded = true;
        }
    }
}
