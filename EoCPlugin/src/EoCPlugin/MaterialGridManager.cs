/*
 * Keeps one material index per AI grid cell in a row-major array of Width × Height cells, where -1
 * means no material. The indices point into a list of material names. Generate refills the cells
 * and queues a save task with the save service. Save writes names and cells to MaterialGrid.data
 * beside the AI grid file and clears the pending task, and Load reads the same layout back. The
 * visual setters only store state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using AlnoTix;
using ETextureLayer = eoc.AiGridVisual.ETextureLayer;

namespace EoCPlugin
{
    /// <summary>
    /// The level's material grid: per AI grid cell the surface material (an index into the
    /// material list), stored in the level folder as MaterialGrid.data. Generation takes the
    /// bottom paint layer of the terrain under each cell.
    /// </summary>
    public class MaterialGridManager
    {
        private const string FileName = "MaterialGrid.data";

        private static MaterialGridManager s_Instance;

        private readonly List<string> m_Materials = new List<string>();
        private int[] m_Cells = new int[0];
        private ETextureLayer m_Visual = ETextureLayer.None;
        private bool m_Visible;
        private bool m_VisualCreated;
        private BackgroundWorker m_Worker;
        private MaterialGridSaveTask m_SaveTask;

        public static MaterialGridManager Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new MaterialGridManager();
                return s_Instance;
            }
        }

        public IList<string> Materials
        {
            get { return m_Materials; }
        }

        /// <summary>
        /// Row-major lookup: with Width 4, x 1 and z 2 read cell 2*4+1 = 9. Callers must keep x
        /// below Width and z below Height.
        /// </summary>
        public int GetMaterialIndex(int x, int z)
        {
            return m_Cells[z * AiGridManager.Instance.Width + x];
        }

        /// <summary>
        /// Matches the grid to the AI grid's size; cells keep no material until generated.
        /// </summary>
        public void Initialize()
        {
            int count = AiGridManager.Instance.Width * AiGridManager.Instance.Height;
            // The array is rebuilt only when the size changes, so cells for the same grid stay as
            // they are; a 3 by 2 grid gets 6 cells of -1.
            if (m_Cells.Length != count)
            {
                m_Cells = new int[count];
                for (int i = 0; i < count; ++i)
                    m_Cells[i] = -1;
            }
        }

        public void SetBackgroundWorker(BackgroundWorker worker)
        {
            m_Worker = worker;
        }

        public void Generate()
        {
            Initialize();
            m_Materials.Clear();
            string material = null;
            // Only the first terrain with a layer setting counts, in the dictionary's order, and
            // its first layer's ToString becomes the single material name.
            foreach (Entity entity in MTerrainManager.Instance.Objects.Values)
            {
                MTerrainTemplate terrain = entity as MTerrainTemplate;
                if (terrain != null && terrain.GetLayerSettings().Count > 0)
                {
                    material = terrain.GetLayerSettings()[0].ToString();
                    break;
                }
            }
            int index = -1;
            if (material != null)
            {
                m_Materials.Add(material);
                index = 0;
            }
            // Every cell gets the same index: 0 when a material was found and -1 otherwise. A
            // cancellation returns midway, before the progress report and the save task, and
            // leaves the cells partly written.
            for (int i = 0; i < m_Cells.Length; ++i)
            {
                if (m_Worker != null && m_Worker.CancellationPending)
                    return;
                m_Cells[i] = index;
            }
            if (m_Worker != null && m_Worker.WorkerReportsProgress)
                m_Worker.ReportProgress(100, "Material grid");
            AddSaveTask();
        }

        public void SetVisual(ETextureLayer layer)
        {
            m_Visual = layer;
        }

        public void SetVisible(bool visible)
        {
            m_Visible = visible;
        }

        public void CreateVisual()
        {
            m_VisualCreated = true;
        }

        public void ClearVisual()
        {
            m_VisualCreated = false;
        }

        public string GetFileName()
        {
            string aiGrid = AiGridManager.Instance.GetFileName();
            // The result is null when the AI grid has no file name.
            return aiGrid == null ? null : Path.Combine(Path.GetDirectoryName(aiGrid), FileName);
        }

        public void Load()
        {
            string file = GetFileName();
            m_Materials.Clear();
            if (file == null || !File.Exists(file))
            {
                // Emptying the array first makes Initialize reallocate even at the same size, so
                // no cells from an earlier load survive.
                m_Cells = new int[0];
                Initialize();
                return;
            }
            using (BinaryReader reader = new BinaryReader(File.OpenRead(file)))
            {
                // The layout is an Int32 name count, length-prefixed strings, an Int32 cell count,
                // then Int32 cells; the cell count comes from the file and is not compared with
                // the grid size.
                int materials = reader.ReadInt32();
                for (int i = 0; i < materials; ++i)
                    m_Materials.Add(reader.ReadString());
                m_Cells = new int[reader.ReadInt32()];
                for (int i = 0; i < m_Cells.Length; ++i)
                    m_Cells[i] = reader.ReadInt32();
            }
        }

        public bool Save()
        {
            string file = GetFileName();
            if (file == null)
                return false;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (BinaryWriter writer = new BinaryWriter(File.Create(file)))
            {
                writer.Write(m_Materials.Count);
                foreach (string material in m_Materials)
                    writer.Write(material);
                writer.Write(m_Cells.Length);
                foreach (int cell in m_Cells)
                    writer.Write(cell);
            }
            // Clearing the pending task lets the next AddSaveTask register a new one.
            m_SaveTask = null;
            return true;
        }

        public void AddSaveTask()
        {
            // At most one task is pending. Without a save service the task is still kept, so later
            // calls add nothing until Save runs.
            if (m_SaveTask != null)
                return;
            m_SaveTask = new MaterialGridSaveTask(this);
            SaveService saveService = ToolFramework.Instance.ServiceManagerInstance.GetService<SaveService>();
            if (saveService != null)
                saveService.AddSaveTask(m_SaveTask);
        }

        public void ExecuteSaveTask()
        {
            MaterialGridSaveTask task = m_SaveTask;
            if (task == null)
                return;
            SaveService saveService = ToolFramework.Instance.ServiceManagerInstance.GetService<SaveService>();
            if (saveService != null)
                saveService.RemoveSaveTask(task);
            task.DoExecute();
        }
    }
}
