/*
 * Exposes a terrain template's native data to the editor: the material name, the detail-map layer
 * list, reordering and removing layers, and saving terrain data and metadata. Each layer edit is
 * applied to the native template and to the loaded terrain object in the same order, and then
 * raises a TerrainLayers change notification. Each save builds a path next to the template's own
 * file and opens it through ScopedFileAccess, which the finally block disposes. A save returns
 * false when that access reports it cannot save. Destroying the template unregisters the terrain
 * object and the template entry, and every rename is refused.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;

using AlnoTix;
using DortaLor;

namespace EoCPlugin
{
  public unsafe partial class MTerrainTemplate : MGameObjectTemplate
  {
    [System.ComponentModel.Description("The material of the terrain.")]
    [System.ComponentModel.Editor(typeof(MaterialResourceTypeEditor), typeof(UITypeEditor))]
    [System.ComponentModel.Category("Terrain Material")]
    [System.ComponentModel.DefaultValue("")]
    public string TerrainMaterial
    {
      // Copies the native material buffer into a managed string, reading up to its null
      // terminator.
      get { return new string(GetTerrainTemplate()->TerrainMaterial.Char); }
    }

    public List<LayerSetting> GetLayerSettings()
    {
      // The same cached list is cleared and refilled on every call, so any list returned earlier
      // shows the new contents.
      m_LayerSettings.Clear();
      
      eoc.TerrainTemplate* pRealTemplate = GetTerrainTemplate();
      // The loop re-reads LayerSettingCount from the template on each pass, and only the
      // detail-map name of each setting is copied.
      for (UInt32 i = 0; i < GetTerrainTemplate()->LayerSettingCount; ++i)
      {
        GameObjects.TerrainLayerSetting* pSetting = &(pRealTemplate->LayerSettings.Buf[i]);
        m_LayerSettings.Add(new LayerSetting(new string(pSetting->DetailMapName.Char)));
      }

      return m_LayerSettings;
    }

    public void SwapLayers(int index1, int index2)
    {
      // Swaps only when both indices are non-negative, and swaps the template and the terrain
      // object together so their layer orders match.
      if (index1 >= 0 && index2 >= 0)
      {
        GameObjects.Ext.SwapLayersInTemplate(GetTerrainTemplate(), index1, index2);
        GameObjects.Ext.SwapLayersInTerrainObject(GetTerrain(), index1, index2);

        NotifyPropertyChanged("TerrainLayers", null);
      }
    }

    public void RemoveLayer(int index)
    {
      GameObjects.Ext.RemoveLayerFromTemplate(GetTerrainTemplate(), index);
      // The template loses the layer first, then the terrain object, which takes the index as
      // UInt32.
      GameObjects.Ext.RemoveLayerFromTerrainObject(GetTerrain(), (UInt32)index);
      NotifyPropertyChanged("TerrainLayers", null);
    }

    public bool SaveData(string filename)
    {
      ScopedFileAccess scopedFileAccess = null;
      try
      {
        // For example, FileName C:\data\t\a.ter with filename b.ter gives C:\data\t\b.ter.
        string writablePath = System.IO.Directory.GetParent(FileName) + "\\" + filename;

        scopedFileAccess = new ScopedFileAccess(writablePath, true, true);
        // Returns false before any native data is written, and the finally block still disposes
        // the access.
        if (!scopedFileAccess.CanSave)
          return false;

        MStringConverter ssFile = new MStringConverter(filename);
        MWStringConverter wssTerrainFile = new MWStringConverter(writablePath);

        // The template is named with the bare filename, while the terrain data is written to the
        // full path.
        GameObjects.Ext.SetTemplateName(GetTerrainTemplate(), ssFile.GetChar());
        GameObjects.Ext.SaveData(GetTerrain(), wssTerrainFile.GetWChar());
      }
      finally
      {
        if (scopedFileAccess != null)
          scopedFileAccess.Dispose();
      }
      return true;
    }

    public bool SaveMetaData(string filename)
    {
      ScopedFileAccess scopedFileAccess = null;
      try
      {
        string file = System.IO.Directory.GetParent(FileName) + "\\" + filename;
        
        // Change to EditorData-path.
        file = file.Replace(ToolFramework.Instance.GameDataPath, ToolFramework.Instance.EditorDataPath);
        // The path's game data root is replaced by the editor data root, and the parent folder is
        // created if it is missing before access is opened.
        string directory = System.IO.Directory.GetParent(file).FullName;
        if(!System.IO.Directory.Exists(directory))
          System.IO.Directory.CreateDirectory(directory);
 
        scopedFileAccess = new ScopedFileAccess(file, true, true);
        if (!scopedFileAccess.CanSave)
          return false;

        MWStringConverter wssMetaDataFile = new MWStringConverter(file);

        GameObjects.Ext.SaveMetaData(GetTerrain(), wssMetaDataFile.GetWChar());
      }
      finally
      {
        if (scopedFileAccess != null)
          scopedFileAccess.Dispose();
      }
      return true;
    }

    protected override bool DoRename(String name)
    {
      // Returning false refuses every rename.
      return false;
    }

    protected override bool DoDestroy()
    {
      GameObjects.IGameObject* pGameObject = (GameObjects.IGameObject*)GetClientGameObject();

      GameObjects.Ext.RemoveTerrainObject(GameObjects.Ext.GetLoadedTerrainManager(Module1.Client), (GameObjects.TerrainObject*)pGameObject);
      GameObjects.Ext.RemoveGameObjectTemplateEntry((GameObjects.LocalTemplateManager*)FrameworkPlugin.TemplateManager.GetLocalTemplateManager(), GameObjects.Ext.ToGameObjectTemplate((GameObjects.GameObjectTemplate*)GetTemplate()));
      return true;
    }

    private eoc.TerrainTemplate* GetTerrainTemplate()
    {
      return (eoc.TerrainTemplate*)GetTemplate();
    }
  }
}
