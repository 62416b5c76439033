/*
 * Keeps the single shared table of entities keyed by GUID and hands out increasing group and
 * combat group numbers. Registering a duplicate GUID or removing an unknown one throws
 * ArgumentException. GetObject returns null for an unknown id, while GetName throws.
 * CreateObjectAt passes creation on to the controller of a registered template entity.
 */
using System;
using System.Collections.Generic;
using BelraLor;
namespace AlnoTix
{
    /// <summary>
    /// Process-wide registry of entities keyed by GUID; a GUID maps to at most one entity. It hands
    /// out the group ids (ToolFramework.GroupIDGetter).
    /// </summary>
    public class EntityRegistry : IGroupIDGetter
    {
        /// <summary>
        /// Created eagerly by the static initializer; the private constructor makes this the only
        /// instance.
        /// </summary>
        private static readonly EntityRegistry instance = new EntityRegistry();

        private IDictionary<Guid, Entity> m_Entitys;
        private uint m_LastGroupID;
        private uint m_LastCombatGroupID;

        private EntityRegistry()
        {
            m_Entitys = new Dictionary<Guid, Entity>();
        }

        public static EntityRegistry Instance => instance;

        public void ClearObjects()
        {
            m_Entitys.Clear();
        }

        /// <summary>
        /// A live view of the dictionary's values. Registering or unregistering while it is being
        /// enumerated makes the enumerator throw.
        /// </summary>
        public IEnumerable<Entity> RegisteredObjects => m_Entitys.Values;

        /// <summary>
        /// Stops at the first entity that is not registered, and the entities before it stay
        /// removed.
        /// </summary>
        public void UnregisterObjects(IEnumerable<Entity> objects)
        {
            foreach (var e in objects)
            {
                UnregisterObject(e);
            }
        }

        /// <summary>
        /// Stops at the first duplicate GUID, and the entities before it stay registered.
        /// </summary>
        public void RegisterObjects(IEnumerable<Entity> objects)
        {
            foreach (var e in objects)
            {
                RegisterObject(e);
            }
        }

        public void UnregisterObject(Entity obj)
        {
            if (m_Entitys.ContainsKey(obj.GUID))
            {
                m_Entitys.Remove(obj.GUID);
            }
            else
            {
                throw new ArgumentException("The registry does not contain an object with guid " + obj.GUID);
            }
        }

        public void RegisterObject(Entity newObject)
        {
            if (m_Entitys.ContainsKey(newObject.GUID))
            {
                throw new ArgumentException("The registry already contains an object with guid " + newObject.GUID);
            }
            else
            {
                m_Entitys.Add(newObject.GUID, newObject);
            }
        }

        public bool HasObject(Guid id)
        {
            return m_Entitys.ContainsKey(id);
        }

        public Entity GetObject(Guid id)
        {
            if (!HasObject(id))
            {
                return null;
            }
            else
            {
                return m_Entitys[id];
            }
        }

        public int GetEntityCount()
        {
            return m_Entitys.Count;
        }

        /// <summary>
        /// An id above every group id given out and every group id of the registered objects.
        /// </summary>
        public uint GetNextGroupID()
        {
            // Catches up with group ids set on entities directly. With m_LastGroupID at 3 and
            // entities in groups 2 and 7, it becomes 7 and 8 is returned; a second call with no
            // changes returns 9.
            foreach (Entity entity in m_Entitys.Values)
            {
                m_LastGroupID = Math.Max(m_LastGroupID, entity.GroupID);
            }
            return ++m_LastGroupID;
        }

        public uint GetNextCombatGroupID()
        {
            // A plain counter starting from zero, so the first call returns 1. It is not checked
            // against the entities.
            return ++m_LastCombatGroupID;
        }

        internal string GetName(Guid id)
        {
            if (!HasObject(id))
            {
                throw new ArgumentException("The registry does not contain an object with guid " + id);
            }
            else
            {
                return m_Entitys[id].Name;
            }
        }

        public Entity CreateObjectAt(Guid templateId, Vector3 pos, bool bUpdateView, bool global)
        {
            Entity entity = null;
            EntityController entityController = null;

            // templateId must be the GUID of a registered entity, whose controller does the
            // creating; an unknown id yields null.
            if (m_Entitys.ContainsKey(templateId))
            {
                entity = m_Entitys[templateId];
                entityController = entity.Controller;
                return entityController.CreateObjectAt(templateId, pos, bUpdateView, global);
            }

            return null;
        }
    }
}
