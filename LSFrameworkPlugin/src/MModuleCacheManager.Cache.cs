using System.Collections.Generic;
using AlnoTix;

namespace DortaLor
{
    public partial class MModuleCacheManager
    {
        private List<Resource> m_CachedResources = new List<Resource>();

        /// <summary>
        /// Reads the module cache's resource bank (the current bank context decides which one);
        /// the resources the editor's bank already holds are left out.
        /// </summary>
        private void LoadCache()
        {
            m_CachedResources = new List<Resource>();
            if (!m_ModuleCacheEnabled)
                return;
            ResourceBank cacheBank = new ResourceBank();
            cacheBank.Load();
            Dictionary<System.Guid, Resource> loaded = ResourceManager.Instance.ResourceBank.GetResources();
            foreach (Resource resource in cacheBank.GetResources().Values)
            {
                if (!loaded.ContainsKey(resource.GUID))
                    m_CachedResources.Add(resource);
            }
        }

        private void UnloadCache()
        {
            m_CachedResources = new List<Resource>();
        }

        private List<Resource> GetUniqueResourcesInCache()
        {
            return m_CachedResources;
        }

        /// <summary>
        /// The root and global templates of the cache's template manager.
        /// </summary>
        private List<MGameObjectTemplate> GetUniqueRootAndGlobalTemplatesInCache()
        {
            List<MGameObjectTemplate> templates = new List<MGameObjectTemplate>();
            if (m_RootsAndGlobalsManager != null)
            {
                foreach (Entity entity in m_RootsAndGlobalsManager.Objects.Values)
                {
                    MGameObjectTemplate template = entity as MGameObjectTemplate;
                    if (template != null)
                        templates.Add(template);
                }
            }
            return templates;
        }
    }
}
