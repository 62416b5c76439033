using System.Collections.Generic;
using AlnoTix;
using BelraLor;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// The controller of the level's terrains. It knows the terrain and layer being painted and
    /// the options of the terrain mode at work, and works off the queue of terrain patches that
    /// wait to be checked out.
    /// </summary>
    public class MTerrainManager : MGameObjectController
    {
        private static MTerrainManager s_Instance;

        public static MTerrainManager Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new MTerrainManager();
                return s_Instance;
            }
        }

        private MTerrainManager()
        {
            DefaultXML = "terrains-";
            AddTemplateType("terrain");
        }

        protected override unsafe Entity CreateObject(EntityController owner, ls.GameObjectTemplate* template)
        {
            return new MTerrainTemplate(owner, (eoc.TerrainTemplate*)template, null);
        }

        public override string Name
        {
            get { return "Terrains"; }
        }

        public override bool HasLocals
        {
            get { return true; }
        }

        public override bool HasGlobals
        {
            get { return true; }
        }

        /// <summary>
        /// The options of the terrain mode that is painting; null when none is.
        /// </summary>
        public BaseTerrainIModeParameters IModeParameters { get; set; }

        public MTerrainTemplate ActiveTerrain { get; set; }

        public int ActiveLayerIndex { get; set; }

        /// <summary>
        /// Resizes a terrain by whole patches on each side and records the change for saving.
        /// </summary>
        public bool ResizeTerrain(MTerrainTemplate terrain, int left, int right, int bottom, int top)
        {
            if (terrain == null || !terrain.Resize(left, right, bottom, top))
                return false;
            AddModifiedFile((Path)terrain.FileName);
            return true;
        }

        /// <summary>
        /// Checks out the queued patch files of every terrain; a patch leaves the queue once its
        /// files are writable.
        /// </summary>
        public unsafe void ProcessPatchCheckouts()
        {
            foreach (Entity entity in Objects.Values)
            {
                MTerrainTemplate terrain = entity as MTerrainTemplate;
                if (terrain == null)
                    continue;
                List<PatchCheckoutWrapper> queue = terrain.GetPatchCheckoutList();
                for (int i = queue.Count - 1; i >= 0; --i)
                {
                    bool writable = true;
                    foreach (Path file in queue[i].Files)
                        writable &= FileAccess.Instance.OpenFile(file, true) == EFileRights.Write;
                    if (writable)
                    {
                        queue[i].Patch->IsCheckedOut = true;
                        queue.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Each terrain kept in the file writes its data beside it, its meta data and editor data
        /// to the editor data folder, before the file itself is written.
        /// </summary>
        public override bool DoSave(Path fileName)
        {
            bool saved = true;
            foreach (Entity entity in Objects.Values)
            {
                MTerrainTemplate terrain = entity as MTerrainTemplate;
                if (terrain != null && new Path(terrain.FileName) == fileName)
                    saved &= terrain.SaveData(terrain.GUID + ".terrain") && terrain.SaveMetaData(terrain.GUID + ".meta") && terrain.SaveEditorData();
            }
            return saved && base.DoSave(fileName);
        }

        public override void Clear()
        {
            ActiveTerrain = null;
            IModeParameters = null;
            base.Clear();
        }
    }
}
