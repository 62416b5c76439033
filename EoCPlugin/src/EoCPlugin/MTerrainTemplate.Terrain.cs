using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;
using DortaLor;

namespace EoCPlugin
{
    public unsafe partial class MTerrainTemplate
    {
        private ICollection<Path> m_ExtraFileNames = new List<Path>();
        private readonly List<PatchCheckoutWrapper> m_PatchCheckoutList = new List<PatchCheckoutWrapper>();
        private readonly List<LayerSetting> m_LayerSettings = new List<LayerSetting>();
        private bool m_ShowOverlay = true;

        public MTerrainTemplate(EntityController controller, eoc.TerrainTemplate* clientTemplate, eoc.TerrainTemplate* serverTemplate)
            : base(controller, (ls.GameObjectTemplate*)clientTemplate, (ls.GameObjectTemplate*)serverTemplate)
        {
        }

        /// <summary>
        /// The loaded terrain of this template.
        /// </summary>
        public ls.Terrain* GetTerrain()
        {
            return GameObjects.Ext.GetTerrain(GetTerrainTemplate());
        }

        /// <summary>
        /// The terrain data file without extension: next to the template's file, named after the
        /// GUID.
        /// </summary>
        public string GetBaseFileName()
        {
            return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(FileName) ?? string.Empty, GUID.ToString());
        }

        public Path GetPatchFileName(int patchId)
        {
            return (Path)(GetBaseFileName() + "_" + patchId + ".patch");
        }

        public Path GetEditorPatchFileName(int patchId)
        {
            return (Path)GetPatchFileName(patchId).ToString().Replace(ToolFramework.Instance.GameDataPath, ToolFramework.Instance.EditorDataPath);
        }

        /// <summary>
        /// The files that belong to a terrain of the given patch count: per patch its data, editor
        /// data and physics files.
        /// </summary>
        public ICollection<Path> GetExpectedExtraFileNames(int patchCount)
        {
            List<Path> files = new List<Path>();
            for (int i = 0; i < patchCount; ++i)
            {
                files.Add(GetPatchFileName(i));
                files.Add(GetEditorPatchFileName(i));
                files.Add((Path)GetPhysicsPatchFileName(i));
            }
            return files;
        }

        /// <summary>
        /// Paints the layer with another material.
        /// </summary>
        public void ReplaceLayerMaterial(int index, string materialGuid)
        {
            eoc.TerrainTemplate* template = GetTerrainTemplate();
            if (index < 0 || index >= template->LayerSettingCount)
                return;
            template->LayerSettings.Buf[index].DetailMapName.Set(materialGuid);
            NotifyPropertyChanged("TerrainLayers", null);
        }

        public int PatchesWidth
        {
            get { return GetTerrain()->PatchesX; }
        }

        public int PatchesHeight
        {
            get { return GetTerrain()->PatchesY; }
        }

        /// <summary>
        /// Adds a paint layer with the given material on top of the others.
        /// </summary>
        public void AddLayer(string materialGuid)
        {
            eoc.TerrainTemplate* template = GetTerrainTemplate();
            uint count = template->LayerSettingCount;
            GameObjects.TerrainLayerSetting* buffer = (GameObjects.TerrainLayerSetting*)System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(GameObjects.TerrainLayerSetting) * (int)(count + 1));
            for (uint i = 0; i < count; ++i)
                buffer[i] = template->LayerSettings.Buf[i];
            buffer[count] = default(GameObjects.TerrainLayerSetting);
            buffer[count].DetailMapName.Set(materialGuid);
            if (template->LayerSettings.Buf != null)
                System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)template->LayerSettings.Buf);
            template->LayerSettings.Buf = buffer;
            template->LayerSettingCount = count + 1;
            template->LayerSettings.Count = count + 1;
            NotifyPropertyChanged("TerrainLayers", null);
        }

        /// <summary>
        /// The terrain size mode's result: patches added (or removed) on each side.
        /// </summary>
        public void UpdateBounds(int left, int right, int top, int bottom)
        {
            MTerrainManager.Instance.ResizeTerrain(this, left, right, bottom, top);
        }

        /// <summary>
        /// Adds (or with negative counts removes) patches on each side of the terrain.
        /// </summary>
        public bool Resize(int left, int right, int bottom, int top)
        {
            if (!CanEdit() || !GetTerrain()->Resize(left, right, bottom, top))
                return false;
            m_ExtraFileNames.Clear();
            NotifyPropertyChanged("terrainData", null);
            return true;
        }
    }
}
