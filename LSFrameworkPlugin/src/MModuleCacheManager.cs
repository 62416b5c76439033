/*
 * Coordinates reference searches across a module cache, made of cached resources and root and
 * global templates, and a level cache held in an MLevelCache. Which caches are used is read from
 * the tool configuration once, when the lazily created instance is built. Each operation runs only
 * while the manager is enabled, wraps its work in a SwitchToContext given the module cache flag,
 * and searches the module cache before the level cache. Game, module and level events load or
 * reload the caches depending on which ones are on. Dispose unloads everything, disposes the level
 * cache and turns the manager off for good.
 */
using System;
using System.Collections.Generic;
using AlnoTix;



namespace DortaLor
{
    /// <summary>
    /// Level and module cache manager.
    /// 
    /// The level cache is used in the Level Editor and in the Resource System to detect 
    /// resource and entity references.
    /// 
    /// The most common task for the level cache is to find resource references for a specific
    /// resource, for example: something using a specific model (resource).
    /// 
    /// The index of the cache is the resource GUID.
    /// </summary>
    public partial class MModuleCacheManager : IDisposable
    {
        /// <summary>
        /// Created on the first read of Instance.
        /// </summary>
        private static MModuleCacheManager s_Instance = null;

        private MLevelCache m_LevelCache = null;
        private ITemplateManager m_RootsAndGlobalsManager = null;

        /// <summary>
        /// Set by callers; while true, LevelUnloaded skips its reload.
        /// </summary>
        private bool m_Shutdown = false;

        /// Higher level enabled triggers lower level cache loading.
        /// - Level cache requires nothing extra
        /// - Module cache requires level cache
        private bool m_Enabled;
        /// <summary>
        /// Copied from configuration in the constructor; nothing shown here changes it later.
        /// </summary>
        private bool m_LevelCacheEnabled;
        private bool m_ModuleCacheEnabled;
        /// To keep track if user load at least once a level
        /// to prevent reloading of unnecessary stuff at unloading
        private bool m_LevelWasLoaded;
        /// <summary>
        /// Set true by LevelStarted and false by LevelUnloaded when that method reloads or warns.
        /// </summary>
        private bool m_LevelIsLoaded;

        private MModuleCacheManager()
        {
            m_Enabled = true;
            m_LevelCacheEnabled = ToolFramework.Instance.Configuration.LoadLevelCache;
            m_ModuleCacheEnabled = ToolFramework.Instance.Configuration.LoadModuleCache;

            // The entity cache is turned on only when both caches are on; level on with module off
            // turns it off.
            if (m_LevelCacheEnabled && m_ModuleCacheEnabled)
            {
                ToolFramework.Instance.IsEntityCacheEnabled = true;
            }
            else
            {
                ToolFramework.Instance.IsEntityCacheEnabled = false;
            }

            m_LevelWasLoaded = false;
            m_LevelIsLoaded = false;
        }

        protected virtual void Dispose(bool disposing) 
        {
            // With disposing false, nothing is released.
            if( disposing )
            {
                DisposeImpl();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Stops the runtime from finalizing an object that has already been cleaned up.
            GC.SuppressFinalize(this);
        }

        public static MModuleCacheManager Instance
        {
            get
            {
                // The instance is built on first use, so the configuration is read at that moment.
                if( s_Instance == null )
                {
                    s_Instance = new MModuleCacheManager();
                }

                return s_Instance;
            }
        }

        private void DisposeImpl( )
        {
            // The first dispose sets m_Enabled false, so a second one skips the unload but still
            // clears the references below.
            if( m_Enabled )
            {
                using (var dispCns = new SwitchToContext(m_ModuleCacheEnabled))
                {
                    UnloadCache();

                    if (m_LevelCache != null)
                    {
                        // The empty using block disposes the level cache when the block ends.
                        using (m_LevelCache)
                        {
                        }
                    }

                    // Once this is false, every public operation that checks m_Enabled does
                    // nothing.
                    m_Enabled = false;
                }
            }

            m_LevelCache = null;
            m_RootsAndGlobalsManager = null;
        }

        public MLevelCache LevelCache
        {
            set
            {
                m_LevelCache = value;
            }

            get
            {
                return m_LevelCache;
            }
        }

        public ITemplateManager RootsAndGlobalsManager
        {
            set
            {
                m_RootsAndGlobalsManager = value;
            }

            get
            {
                return m_RootsAndGlobalsManager;
            }
        }

        public bool Shutdown
        {
            set
            {
                m_Shutdown = value;
            }

            get
            {
                return m_Shutdown;
            }
        }

        public bool LevelCacheEnabled
        {
            get
            {
                return m_LevelCacheEnabled;
            }
        }

        public bool ModuleCacheEnabled
        {
            get
            {
                return m_ModuleCacheEnabled;
            }
        }

        public List<Resource> GetAllResources()
        {
            // Starts from a new list copied from the bank's resources and appends the cached ones;
            // a resource present in both appears twice.
            List<Resource> Reslst = new List<Resource>(ResourceManager.Instance.ResourceBank.GetResources().Values) ;
            Reslst.AddRange(GetUniqueResourcesInCache());
            return Reslst;
        }

        public void FindSourceReferences(string sourcePath, List<string> out_Feedback)
        {
            if (m_Enabled)
            {
                // Perform only if enabled - useless otherwise.
                bool Enabled = m_ModuleCacheEnabled;

                if( Enabled )
                {
                    using( var dispCns = new SwitchToContext(Enabled))
                    {
                        foreach (Resource res in GetUniqueResourcesInCache())
                        {
                            res.FindSourceReferences(sourcePath, out_Feedback);
                        }
                    }
                }
            }
        }

        public void FindResourceReferences(IResource resource, ref List<IReference> out_Feedback )
        {
            if( m_Enabled )
            {
                // The context takes the module flag even when only the level cache ends up being
                // searched.
                using( var dispCns = new SwitchToContext(m_ModuleCacheEnabled))
                {
                    // search global entities for references. Not level depending entities
                    // Done first since the user probably prefer to change them rather than the level
                    // specific entities
                    if (m_ModuleCacheEnabled)
                    {
                        // Module cache results are added to out_Feedback before any level cache
                        // results.
                        foreach (Resource res in GetUniqueResourcesInCache())
                        {
                            res.FindResourceReferences(resource, ref out_Feedback);
                        }

                        // Root and global templates are searched only once a template manager is
                        // set, which GameStarted does when the module cache is on.
                        if (m_RootsAndGlobalsManager != null)
                        {
                            foreach (MGameObjectTemplate templ in GetUniqueRootAndGlobalTemplatesInCache())
                            {
                                templ.FindResourceReferences(resource, ref out_Feedback);
                            }
                        }
                    }

                    if( m_LevelCache != null )
                    {
                        // The level cache is searched only when both the object exists and its
                        // flag is on.
                        if (m_LevelCacheEnabled)
                        {
                            m_LevelCache.FindResourceReferences(resource, ref out_Feedback);
                        }
                    }
                }
            }
        }
        
        public void FindTemplateReferences(Entity templateEntity, ref List<TemplateReference> out_Feedback)
        {
            if (m_Enabled)
            {
                using (var dispCns = new SwitchToContext(m_ModuleCacheEnabled))
                {
                    // Done first since the user probably prefer to change them rather than the level
                    // specific entities
                    if (m_ModuleCacheEnabled && m_RootsAndGlobalsManager != null)
                    {
                        foreach (MGameObjectTemplate templ in GetUniqueRootAndGlobalTemplatesInCache())
                        {
                            templ.FindTemplateReferences(templateEntity, ref out_Feedback);
                        }
                    }

                    if (m_LevelCache != null)
                    {
                        if (m_LevelCacheEnabled)
                        {
                            m_LevelCache.FindTemplateReferences(templateEntity, ref out_Feedback);
                        }
                    }
                }
            }
        }

        public void FindSkillsReferences(string input, ref List<SkillReference> out_Feedback)
        {
            if (m_Enabled)
            {
                using (var dispCns = new SwitchToContext(m_ModuleCacheEnabled))
                {
                    // Follows the same order as the other searches: root and global templates
                    // first, then the level cache.
                    if (m_ModuleCacheEnabled && m_RootsAndGlobalsManager != null)
                    {
                        foreach (MGameObjectTemplate templ in GetUniqueRootAndGlobalTemplatesInCache())
                        {
                            templ.FindSkillsReferences(input, ref out_Feedback);
                        }
                    }
                

                    if (m_LevelCache != null)
                    {
                        if (m_LevelCacheEnabled)
                        {
                            m_LevelCache.FindSkillsReferences(input, ref out_Feedback);
                        }
                    }
                }
            }
        }

        public void GameStarted( )
        {
            if( m_Enabled )
            {
                using (var dispCs = new SwitchToContext(m_ModuleCacheEnabled))
                {
                    if( m_ModuleCacheEnabled )
                    {
                        // The template manager is bound only when the module cache is on;
                        // otherwise the current value is kept.
                        m_RootsAndGlobalsManager = FrameworkPlugin.TemplateManager;
                    }

                    // LoadCache runs whenever the manager is enabled, whichever caches are on.
                    LoadCache();
                }
            }
        }

        public void ModuleLoaded( )
        {
            if( m_Enabled )
            {
                // do not call level cache again if the module cache was enabled (level is also updated in that case)
                if( m_ModuleCacheEnabled == false && m_LevelCacheEnabled == true )
                {
                    using (var dispCS = new SwitchToContext(false))
                    {
                        LoadCache();
                    }
                }
            }
        }

        public void ModuleUnloaded( )
        {
            if( m_Enabled )
            {
                using (var dispCS = new SwitchToContext(m_ModuleCacheEnabled))
                {
                    // Unloading before loading rebuilds the cache instead of adding on top of old
                    // entries.
                    UnloadCache();
                    LoadCache();
                }
            }
        }

        public void LevelStarted( )
        {
            // m_LevelWasLoaded is never reset, so it records that any level has ever started.
            m_LevelIsLoaded = true;
            m_LevelWasLoaded = true;
        }

        public void LevelUnloaded( )
        {
            if( m_Enabled )
            {
                // Nothing is reloaded during shutdown, or if no level has started yet.
                if (m_Shutdown == false && m_LevelWasLoaded == true)
                {
                    m_LevelIsLoaded = false;

                    // if the module cache is enabled level cache ref search happen in one pass
                    if( m_ModuleCacheEnabled == true )
                    {
                        // With the module cache on, the caches are not reloaded; the user only
                        // gets a warning.
                        ToolFramework.Instance.MessageService.PostWarningMessage("Level and/or module cache may work incorrectly after reloading level");
                    }
                    else if( m_LevelCacheEnabled == true )
                    {
                        // The level-only case reloads with the context flag false, as ModuleLoaded
                        // does.
                        using (var dispCS = new SwitchToContext(false))
                        {
                            UnloadCache();
                            LoadCache();
                        }
                    }
                }
            }
        }

        public void UpdateTemplateReferences(MGameObjectTemplate rootTemplate)
        {
            // since it will currently touch all RUG entities of this level
            // call it only in new Template search method (complementary to MLayerManager::LoadFromLocalTemplates)
            if (m_Enabled && m_LevelCache != null && m_LevelCacheEnabled)
            {
                using (var dispCS = new SwitchToContext(m_ModuleCacheEnabled))
                {
                    m_LevelCache.UpdateTemplateReferences(rootTemplate);
                }
            }
        }

        public int CountEntities()
        {
            if (m_Enabled)
            {
                if (m_LevelCache != null && m_LevelCacheEnabled)
                {
                    return m_LevelCache.CountEntities();
                }
            }
            // Returns 0 when the manager is disabled or the level cache is missing or off, so 0
            // can also mean the cache was not consulted.
            return 0;
        }

        public void ForEachEntity(MLevelCache.EntityCallback callback)
        {
            if (m_Enabled)
            {
                if (m_LevelCache != null && m_LevelCacheEnabled)
                {
                    // When the conditions fail, the callback is never invoked.
                    m_LevelCache.ForEachEntity(callback);
                }
            }
        }
    }
}
