using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// The entities of the levels of the module, read without loading the levels: the engine
    /// reads the level folders added to it.
    /// </summary>
    public class MLevelCache : IDisposable
    {
        public delegate void EntityCallback(Entity entity);

        private readonly List<string> m_Folders = new List<string>();
        private readonly List<string> m_InstanceFolders = new List<string>();
        private readonly Dictionary<Guid, Entity> m_Entities = new Dictionary<Guid, Entity>();

        public void AddFolder(string folder)
        {
            m_Folders.Add(folder);
        }

        public void AddInstanceFolder(string folder)
        {
            m_InstanceFolders.Add(folder);
        }

        public bool Contains(ValueType uuid)
        {
            return uuid is Guid && m_Entities.ContainsKey((Guid)uuid);
        }

        public int CountEntities()
        {
            return m_Entities.Count;
        }

        public void ForEachEntity(EntityCallback callback)
        {
            foreach (Entity entity in m_Entities.Values)
                callback(entity);
        }

        /// <summary>
        /// Adds a reference for every cached entity that uses the resource.
        /// </summary>
        public void FindResourceReferences(IResource resource, ref List<IReference> references)
        {
            foreach (Entity entity in m_Entities.Values)
                entity.FindResourceReferences(resource, ref references);
        }

        public void FindTemplateReferences(Entity template, ref List<TemplateReference> references)
        {
            foreach (Entity entity in m_Entities.Values)
                entity.FindTemplateReferences(template, ref references);
        }

        /// <summary>
        /// Skills are not kept in the cached entities, so none refers to them.
        /// </summary>
        public void FindSkillsReferences(string input, ref List<SkillReference> references)
        {
        }

        /// <summary>
        /// Lists the cached entities whose visual is the asset.
        /// </summary>
        public void FindInstanceReferences(string asset, List<string> messages)
        {
            foreach (Entity entity in m_Entities.Values)
            {
                if (entity.VisualResourceID == asset)
                    messages.Add(entity.Name + " (" + entity.LevelName + ")");
            }
        }

        public void UpdateTemplateReferences(MGameObjectTemplate rootTemplate)
        {
            foreach (Entity entity in m_Entities.Values)
            {
                MGameObjectTemplate template = entity as MGameObjectTemplate;
                if (template != null)
                    template.UpdateFromRootTemplate(false);
            }
        }

        public void Dispose()
        {
            m_Entities.Clear();
            m_Folders.Clear();
            m_InstanceFolders.Clear();
        }

        /// <summary>
        /// Lists the cached entities that use the resource as their visual or physics.
        /// </summary>
        public void FindReferences(IResource resource, List<string> messages)
        {
            string id = resource.GUID.ToString();
            foreach (Entity entity in m_Entities.Values)
            {
                if (string.Equals(entity.VisualResourceID, id, StringComparison.OrdinalIgnoreCase) || string.Equals(entity.PhysicsResourceID, id, StringComparison.OrdinalIgnoreCase))
                    messages.Add(entity.Name + " (" + entity.LevelName + ")");
            }
        }
    }
}
