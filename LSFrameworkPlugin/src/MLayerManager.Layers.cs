using System;
using System.Collections.Generic;
using AlnoTix;
using Layer = ls.Layer;

namespace DortaLor
{
    /// <summary>
    /// The layers of the level, which the engine keeps with the level's data: a tree under the
    /// root layer, each with its name, colour and hidden, locked and expanded flags; and the
    /// layers each template of the level is in. New templates go into the active layer.
    /// </summary>
    public partial class MLayerManager
    {
        private static readonly Guid s_RootLayerId = Guid.Empty;

        private readonly Dictionary<Guid, Layer> m_Layers = ls.Globals.LayerManager_GetLayers();
        private readonly Dictionary<Guid, List<Guid>> m_TemplateLayers = ls.Globals.LayerManager_GetTemplateLayers();
        private Guid m_ActiveLayer = s_RootLayerId;

        /// <summary>
        /// The level's own layer, which every other layer is under.
        /// </summary>
        public Guid GetRootLayerId()
        {
            return s_RootLayerId;
        }

        /// <summary>
        /// The layer, or null when the level has none of that id; the root layer, or any layer
        /// when make is set, is made when missing.
        /// </summary>
        private Layer GetLayer(Guid id, bool make = false)
        {
            Layer layer;
            if (!m_Layers.TryGetValue(id, out layer) && (make || id == s_RootLayerId))
            {
                layer = new Layer();
                m_Layers.Add(id, layer);
            }
            return layer;
        }

        public Guid GetActiveLayer()
        {
            return m_ActiveLayer;
        }

        public void SetLayerActive(Guid id)
        {
            m_ActiveLayer = id;
        }

        /// <summary>
        /// Adds the layer under the parent, or renames and moves it when it exists.
        /// </summary>
        public void EnsureLayerExists(Guid parent, Guid id, string name)
        {
            Layer layer = GetLayer(id, true);
            layer.Parent = parent;
            layer.Name = name ?? string.Empty;
            AddDirtyLayer(id);
        }

        /// <summary>
        /// Removes the layer; its templates leave it, its child layers move up to its parent.
        /// </summary>
        public void RemoveLayer(Guid id)
        {
            Layer layer;
            if (!m_Layers.TryGetValue(id, out layer))
                return;
            foreach (Layer child in m_Layers.Values)
            {
                if (child.Parent == id)
                    child.Parent = layer.Parent;
            }
            foreach (List<Guid> layers in m_TemplateLayers.Values)
                layers.Remove(id);
            m_Layers.Remove(id);
            if (m_ActiveLayer == id)
                m_ActiveLayer = s_RootLayerId;
            AddDirtyLayer(id);
            SetLocalDataDirty();
        }

        /// <summary>
        /// Changes a layer of the level and marks it for saving; an id the level has no layer of
        /// makes none.
        /// </summary>
        private void ChangeLayer(Guid id, Action<Layer> change)
        {
            Layer layer = GetLayer(id);
            if (layer == null)
                return;
            change(layer);
            AddDirtyLayer(id);
        }

        public void RenameLayer(Guid id, string name)
        {
            ChangeLayer(id, layer => layer.Name = name ?? string.Empty);
        }

        public string GetLayerName(Guid id)
        {
            Layer layer;
            return m_Layers.TryGetValue(id, out layer) ? layer.Name : string.Empty;
        }

        public int GetLayerColor(Guid id)
        {
            Layer layer;
            return m_Layers.TryGetValue(id, out layer) ? layer.Color : 0;
        }

        public void SetLayerColor(Guid id, int argb)
        {
            ChangeLayer(id, layer => layer.Color = argb);
        }

        public bool IsLayerHidden(Guid id)
        {
            Layer layer;
            return m_Layers.TryGetValue(id, out layer) && layer.Hidden;
        }

        public void SetLayerHidden(Guid id, bool hidden)
        {
            ChangeLayer(id, layer => layer.Hidden = hidden);
        }

        public bool IsLayerLocked(Guid id)
        {
            Layer layer;
            return m_Layers.TryGetValue(id, out layer) && layer.Locked;
        }

        public void SetLayerLocked(Guid id, bool locked)
        {
            ChangeLayer(id, layer => layer.Locked = locked);
        }

        public bool IsLayerExpanded(Guid id)
        {
            Layer layer;
            return !m_Layers.TryGetValue(id, out layer) || layer.Expanded;
        }

        public void SetLayerExpanded(Guid id, bool expanded)
        {
            ChangeLayer(id, layer => layer.Expanded = expanded);
        }

        /// <summary>
        /// The layers that no template is in.
        /// </summary>
        public List<Guid> GetEmptyLayers()
        {
            List<Guid> empty = new List<Guid>();
            foreach (Guid id in m_Layers.Keys)
            {
                if (id == s_RootLayerId)
                    continue;
                bool used = false;
                foreach (List<Guid> layers in m_TemplateLayers.Values)
                {
                    if (layers.Contains(id))
                    {
                        used = true;
                        break;
                    }
                }
                if (!used)
                    empty.Add(id);
            }
            return empty;
        }

        public bool HasEmptyLayers()
        {
            return GetEmptyLayers().Count > 0;
        }

        /// <summary>
        /// The layers the template is in, outermost first; empty when it is in none.
        /// </summary>
        public List<Guid> GetLayersForTemplate(MGameObjectTemplate template)
        {
            List<Guid> layers;
            return template != null && m_TemplateLayers.TryGetValue(template.GUID, out layers) ? layers : new List<Guid>();
        }

        /// <summary>
        /// The layers the template is in, when it belongs to that level.
        /// </summary>
        public List<Guid> GetLayersForTemplate(MGameObjectTemplate template, string levelName)
        {
            if (template == null || (levelName != null && template.LevelName != levelName))
                return null;
            return GetLayersForTemplate(template);
        }

        public void SetLayersForTemplate(MGameObjectTemplate template, List<Guid> layers)
        {
            if (template == null)
                return;
            m_TemplateLayers[template.GUID] = new List<Guid>(layers ?? new List<Guid>());
            SetLocalDataDirty();
        }

        /// <summary>
        /// A new template goes into the active layer.
        /// </summary>
        public void AddTemplate(MGameObjectTemplate template)
        {
            if (template == null)
                return;
            List<Guid> layers = new List<Guid>();
            if (m_ActiveLayer != s_RootLayerId)
                layers.Add(m_ActiveLayer);
            SetLayersForTemplate(template, layers);
        }

        public void RemoveTemplate(MGameObjectTemplate template)
        {
            if (template != null && m_TemplateLayers.Remove(template.GUID))
                SetLocalDataDirty();
        }

        /// <summary>
        /// The level's local templates that are in no layer yet go into the given layer, which
        /// becomes the active one.
        /// </summary>
        public void LoadFromLocalTemplates(string levelName, Guid layer)
        {
            SetLayerActive(layer);
            foreach (Entity entity in EntityRegistry.Instance.RegisteredObjects)
            {
                MGameObjectTemplate template = entity as MGameObjectTemplate;
                if (template != null && template.LevelName == levelName && !template.Global && !m_TemplateLayers.ContainsKey(template.GUID))
                {
                    List<Guid> layers = new List<Guid>();
                    if (layer != s_RootLayerId)
                        layers.Add(layer);
                    m_TemplateLayers[template.GUID] = layers;
                }
            }
        }

        /// <summary>
        /// The layer tree of the level is read by the engine with the level's data; the layers
        /// met in the templates are made known here.
        /// </summary>
        private void LoadMetaData(string levelName)
        {
            foreach (List<Guid> layers in m_TemplateLayers.Values)
            {
                foreach (Guid id in layers)
                    GetLayer(id, true);
            }
        }

        /// <summary>
        /// The level that loaded: the engine reads its layers with its data, nothing of them is
        /// left to save, and the level's objects in none of them are in no layer.
        /// </summary>
        public void LoadLevel(string levelName)
        {
            ls.Globals.LayerManager_Load(MGameObjectController.GetLevelTemplateBank(levelName));
            ClearDirtyLayers();
            SetLocalDataDirty(false);
            CleanSave();
            LoadFromLocalTemplates(levelName);
            LoadMetaData(levelName);
        }
    }
}
