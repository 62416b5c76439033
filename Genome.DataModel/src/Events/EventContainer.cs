/*
 * Holds a list of events and loads it from an events XML element. While EventManager is not yet
 * loaded, each event element is built as a new object of its recorded type. Once EventManager is
 * loaded, elements only refer by id to events it already holds. Save writes each event's full
 * element in both cases.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

namespace Genome.DataModel.Events
{
    /// <summary>
    /// Контейнер для локальных событий
    /// </summary>
    public sealed class EventContainer
    {
        #region Статические поля

        public const string Tag = "events";

        #endregion

        #region Свойства

        public List<Event> Events { get; } = new List<Event>();

        #endregion

        #region Методы

        public EventContainer Load(XElement item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            if (item.Name != Tag)
            {
                // Only an element named events is accepted.
                throw new InvalidDataException($"Cannot load event container because item is invalid");
            }
            item.Elements(Event.Tag).ToList().ForEach(element =>
            {
                Event newEvent = null;
                if (!EventManager.Instance.IsLoaded)
                {
                    var typeAttribute = element.Attribute(Event.FullTypeTag) ?? element.Attribute(Event.TypeTag);
                    if (typeAttribute != null)
                    {
                        // throwOnError is true, so a type name that cannot be resolved throws
                        // instead of returning null; Activator also needs a public parameterless
                        // constructor on that type.
                        newEvent = (Event)Activator.CreateInstance(Type.GetType(typeAttribute.Value, true));
                        newEvent.Load(element);
                    }
                }
                else // Link to event from EventManager
                {
                    // An id with no matching event yields null, and that element is skipped
                    // instead of being added.
                    newEvent = EventManager.Instance.Events.Events
                        .FirstOrDefault(e => e.Id == Guid.Parse(element.Attribute(Event.IdTag).Value));
                }

                if (newEvent != null)
                {
                    // Events are appended to the current list, so a second Load without Clear
                    // keeps the earlier entries.
                    Events.Add(newEvent);
                }
            });
            return this;
        }

        public XElement Save()
        {
            return new XElement(Tag, Events.Select(e => e.Save()));
        }

        public void Clear()
        {
            Events.Clear();
        }

        #endregion
    }
}
