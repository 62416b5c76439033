/*
 * Keeps one layer manager per process, registered as a SaveTaskHandler named "Layers", and tracks
 * which layers and local data need saving. Marking a layer or the local data dirty queues a save
 * task unless IgnoreModifications is set; the dirty layer list is kept without duplicates.
 * ExplodeLevelTemplate reloads local templates under a template's last layer and puts the previous
 * active layer back. It then gives each listed item the template's layers plus the item's own,
 * marks those layers dirty and reloads the level metadata.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Collections.Generic;
using AlnoTix;




namespace DortaLor
{
    /// <summary>
    /// Manages the layers of a single level.
    /// </summary>
    public partial class MLayerManager : SaveTaskHandler
    {
        /// <summary>
        /// Built once during static initialisation; the private constructor keeps other code from
        /// making more instances.
        /// </summary>
        private static readonly MLayerManager s_Instance = new MLayerManager();

        private List<Guid> m_DirtyLayers = null;
        private bool m_IsLocalDataDirty = false;

        private MLayerManager() : base("Layers")
        {
            /// By default local data is not dirty. if you
            /// want to update the metadata, you must mark
            /// the manager as dirty.
            m_IsLocalDataDirty = false;

            m_DirtyLayers = new List<Guid>();
        }

        public static MLayerManager Instance
        {
            get
            {
                return s_Instance;
            }
        }

        /// <summary>
        /// This .NET Framework attribute lets the method's exception handling see corrupted-state
        /// exceptions.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing) 
        {
            if( disposing )
            {
                // The finally block makes base.Dispose run even when DisposeImpl throws.
                try
                {
                    DisposeImpl( );
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }

        private void DisposeImpl( )
        {
        }

        public void LoadFromLocalTemplates(string levelName)
        {
            // Guid.Empty is passed as the layer when no layer is wanted.
            LoadFromLocalTemplates(levelName, System.Guid.Empty);
        }

        public void ExplodeLevelTemplate(MGameObjectTemplate templ, string levelName, List<MGameObjectTemplate> itemsToExplode)
        {
            // Captured before loading and restored by SetLayerActive, so the active layer is the
            // same after the call as before it.
            Guid ActiveLayer = GetActiveLayer();

            List<Guid> layers = GetLayersForTemplate(templ);
            if (layers != null && layers.Count > 0)
            {
                // Only the last layer is used; for template layers [A, B] the load runs with B.
                Guid layer = layers[layers.Count - 1];
                LoadFromLocalTemplates(levelName, layer);
            }
            else
            {
                LoadFromLocalTemplates(levelName);
            }

            SetLayerActive( ActiveLayer );

            foreach(MGameObjectTemplate explodeTempl in itemsToExplode)
            {
                List<Guid> newLayers = new List<Guid>();
                List<Guid> tmpLayers = GetLayersForTemplate(explodeTempl, levelName);
                // The template's layers come first, then the item's; AddRange keeps duplicates, so
                // template [A, B] and item [B, C] give [A, B, B, C], while AddDirtyLayer records B
                // only once.
                if (layers != null)
                {
                    newLayers.AddRange(layers);
                }
                if (tmpLayers != null)
                {
                    newLayers.AddRange(tmpLayers);
                }

                foreach (Guid layer in newLayers)
                {
                    AddDirtyLayer(layer);
                }

                SetLayersForTemplate(explodeTempl, newLayers);
            }

            // Metadata is reloaded once, after every item has its new layers.
            LoadMetaData(levelName);
        }
        
        public bool IsLocalDataDirty()
        {
            return m_IsLocalDataDirty;
        }

         private void AddDirtyLayer(Guid id)
        {
            // When IgnoreModifications is true, nothing is recorded and no save task is queued.
            if( IgnoreModifications == false )
            {
                // A save task is queued only when the id is new to the list.
                if (!m_DirtyLayers.Contains(id))
                {
                    m_DirtyLayers.Add(id);
                    AddSaveTask();
                }
            }
        }

        private bool HasDirtyLayers()
        {
            return m_DirtyLayers.Count > 0;
        }

        private void SetLocalDataDirty(bool dirty)
        {
            // Unlike the overload below, this sets the flag directly, without checking
            // IgnoreModifications or queuing a save task.
            m_IsLocalDataDirty = dirty;
        }

        private void SetLocalDataDirty()
        {
            if( IgnoreModifications == false )
            {
                m_IsLocalDataDirty = true;
                AddSaveTask();
            }
        }

        private List<Guid> GetDirtyLayers()
        {
            // Returns the live list; ClearDirtyLayers empties this same instance.
            return m_DirtyLayers;
        }

        private void ClearDirtyLayers()
        {
            m_DirtyLayers.Clear();
        }
    }
}
