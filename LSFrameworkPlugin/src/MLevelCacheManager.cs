/*
 * Process-wide holder for one MLevelCache, created lazily through Instance. CreateLevelCache
 * always stores the given cache but only marks it created and fills it with folders when the
 * LoadLevelCache preference is on. ExistsInLevelCache relies on that flag, and DestroyLevelCache
 * disposes the cache and resets both fields.
 */
using System;
using System.Linq;
using AlnoTix;

namespace DortaLor
{
    public class MLevelCacheManager
    {
        #region Singelton
        public static MLevelCacheManager Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new MLevelCacheManager();
                return s_Instance;
            }
        }

        private static MLevelCacheManager s_Instance = null;

        private MLevelCacheManager()
        {
            m_LevelCache = null;
            m_LevelCacheCreated = false;
        }
        #endregion

        #region Req Methods.
        public bool ExistsInLevelCache(ValueType uuid)
        {
            if (m_LevelCacheCreated == false)
            {
                MessageService lMessageService = (MessageService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService));
                lMessageService.PostErrorMessage("Data dependency can not be resolved, since the level cache does not exist.  Please enable the LoadLevelCache option in the preferences.");
                // With no cache, every uuid counts as present, so dependency checks pass after the
                // error is posted.
                return true;
            }
            return (m_LevelCache != null) ? (m_LevelCache.Contains(uuid)) : (false);
        }

        public void CreateLevelCache(MLevelCache levelCache, String[] levelFolders)
        {
            bool LoadLevelCache = true;
            m_LevelCache = levelCache;
            if (ToolFramework.Instance.Configuration.LoadLevelCache == LoadLevelCache)
            {
                m_LevelCacheCreated = true;
                // Each folder is registered twice, once as a plain folder and once as an instance
                // folder: two folders give four calls. levelFolders is only read when the option
                // is on.
                for (int folderIndex = 0; folderIndex < levelFolders.Length; ++folderIndex)
                {
                    String folder = levelFolders[folderIndex];
                    m_LevelCache.AddFolder(folder);
                    m_LevelCache.AddInstanceFolder(folder);
                }
            }
        }

        public void DestroyLevelCache()
        {
            m_LevelCacheCreated = false;
            // A second call skips Dispose because the field is already null.
            if (m_LevelCache != null)
                m_LevelCache.Dispose();
            m_LevelCache = null;
        }

        public MLevelCache GetLevelCache()
        {
            return m_LevelCache;
        }

        public bool IsCreated()
        {
            return m_LevelCacheCreated;
        }
        #endregion

        protected MLevelCache m_LevelCache;
        private bool m_LevelCacheCreated;
    }
}
