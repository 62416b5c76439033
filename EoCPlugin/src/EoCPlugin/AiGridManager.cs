/*
 * Keeps three parallel cell arrays over a rectangle of the XZ plane: flags generated from the
 * terrain rectangles, flags painted by the user, and surface values. GetTile merges the three into
 * what a cell means. Cell (x, z) is at index z * Width + x in every array. Resize is the only
 * place that reallocates the arrays, so each always holds Width * Height entries. Painting and
 * clearing queue a single save task that later writes the grid through Write, while Load and Read
 * rebuild it through Resize. Generation reports progress to a background worker set beforehand and
 * stops when that worker is cancelled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using AlnoTix;
using DortaLor;
using ETextureLayer = eoc.AiGridVisual.ETextureLayer;

namespace EoCPlugin
{
    /// <summary>
    /// The level's AI grid: per cell the generated, painted and surface tile flags (ETileType),
    /// stored in the level folder as AiGrid.data. Generation covers the level's terrains; the
    /// engine draws the grid from the layers made visible here.
    /// </summary>
    public class AiGridManager
    {
        /// <summary>
        /// Edge of a square cell in meters; every world-to-cell conversion divides by it, so one
        /// meter spans two cells.
        /// </summary>
        public const float CellSize = 0.5f;
        private const string FileName = "AiGrid.data";
        /// <summary>
        /// The three allow flags together; generated cells hold either exactly this or zero.
        /// </summary>
        private const uint AllowAll = (uint)(ETileType.AllowWalk | ETileType.AllowVision | ETileType.AllowProjectiles);

        private static AiGridManager s_Instance;

        private int m_Width;
        private int m_Height;
        private float m_OriginX;
        private float m_OriginZ;
        /// <summary>
        /// Start empty so the grid is a consistent 0 by 0 before the first Resize.
        /// </summary>
        private uint[] m_Generated = new uint[0];
        private uint[] m_Painted = new uint[0];
        private uint[] m_Surfaces = new uint[0];
        /// <summary>
        /// Layers missing from the dictionary count as hidden in GetLayerVisible.
        /// </summary>
        private readonly Dictionary<ETextureLayer, bool> m_LayerVisible = new Dictionary<ETextureLayer, bool>();
        private ETextureLayer m_Visual = ETextureLayer.None;
        private bool m_Visible;
        private bool m_VisualCreated;
        private BackgroundWorker m_Worker;
        /// <summary>
        /// Non-null while a save is queued; AddSaveTask checks it so it never queues twice, and
        /// Save resets it.
        /// </summary>
        private AiGridSaveTask m_SaveTask;
        /// <summary>
        /// Inclusive cell bounds of the partial-generation region; max below min (the initial -1)
        /// means no region is set.
        /// </summary>
        private int m_RegionMinX, m_RegionMinZ, m_RegionMaxX = -1, m_RegionMaxZ = -1;

        public static AiGridManager Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new AiGridManager();
                return s_Instance;
            }
        }

        public ETileType CurrentPaintingTileType { get; set; }

        public int Width
        {
            get { return m_Width; }
        }

        public int Height
        {
            get { return m_Height; }
        }

        /// <summary>
        /// The AI grid file of the current level; null while no level is loaded.
        /// </summary>
        public string GetFileName()
        {
            // Needs both a loaded level and an active mod; the path is the level's project folder
            // followed by the file name.
            LevelPlugin levelPlugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>()?.GetPlugin<LevelPlugin>();
            string level = levelPlugin != null ? levelPlugin.GetCurrentLevelName() : null;
            MModule mod = FrameworkPlugin.MModManager != null ? FrameworkPlugin.MModManager.ActiveMod : null;
            if (string.IsNullOrEmpty(level) || mod == null)
                return null;
            return new LevelObject(mod.Folder, level).ProjectPath + FileName;
        }

        #region Cells

        public int ToCellX(float x)
        {
            // Truncates toward zero and is not clamped, so positions up to one cell before the
            // origin also give cell 0, e.g. origin - 0.3 gives (int)(-0.6) = 0.
            return (int)((x - m_OriginX) / CellSize);
        }

        public int ToCellZ(float z)
        {
            return (int)((z - m_OriginZ) / CellSize);
        }

        /// <summary>
        /// Makes the grid cover the given area (x/z in meters); cells that still lie on it keep their flags.
        /// </summary>
        public void Resize(float originX, float originZ, float sizeX, float sizeZ)
        {
            // Offset of the old origin in new cells, e.g. an old origin at 10 m and a new one at 9
            // m give dx = 2, so old cell 0 lands on new cell 2; rounding absorbs float error.
            int dx = (int)Math.Round((m_OriginX - originX) / CellSize), dz = (int)Math.Round((m_OriginZ - originZ) / CellSize);
            int width = m_Width, height = m_Height;
            uint[][] old = { m_Generated, m_Painted, m_Surfaces };
            m_OriginX = originX;
            m_OriginZ = originZ;
            // Ceiling gives a partial cell at the edge its own cell, e.g. 10.2 m becomes 21 cells;
            // negative sizes give an empty grid.
            m_Width = Math.Max(0, (int)Math.Ceiling(sizeX / CellSize));
            m_Height = Math.Max(0, (int)Math.Ceiling(sizeZ / CellSize));
            m_Generated = new uint[m_Width * m_Height];
            m_Painted = new uint[m_Width * m_Height];
            m_Surfaces = new uint[m_Width * m_Height];
            // The new arrays start at zero; only the overlap of the old and new rectangles is
            // copied, so cells outside it lose their flags.
            uint[][] cells = { m_Generated, m_Painted, m_Surfaces };
            // New row z maps to old row z - dz, so the bounds keep both indices valid: [dz, height
            // + dz), clipped to the new grid.
            for (int z = Math.Max(0, dz); z < Math.Min(m_Height, height + dz); ++z)
            {
                for (int x = Math.Max(0, dx); x < Math.Min(m_Width, width + dx); ++x)
                {
                    for (int l = 0; l < cells.Length; ++l)
                        cells[l][z * m_Width + x] = old[l][(z - dz) * width + x - dx];
                }
            }
            // A region marked for a partial generation keeps its place, within the grid.
            if (m_RegionMaxX >= m_RegionMinX && m_RegionMaxZ >= m_RegionMinZ)
                SetRegenerateRegion(m_RegionMinX + dx, m_RegionMinZ + dz, m_RegionMaxX + dx, m_RegionMaxZ + dz);
        }

        /// <summary>
        /// The flags of a cell as the game sees them: painted block flags win over generated allow
        /// flags, painted allow flags add to them, surfaces are added on top.
        /// </summary>
        public ETileType GetTile(int x, int z)
        {
            // No bounds check: x and z must lie inside the grid, or the index lands in another row
            // or throws.
            int i = z * m_Width + x;
            uint painted = m_Painted[i];
            // Example: generated AllowAll with painted BlockWalk starts with all three allow
            // flags, then loses AllowWalk, giving AllowVision | AllowProjectiles | BlockWalk plus
            // the surface value.
            uint allow = (m_Generated[i] | painted) & AllowAll;
            uint block = painted & (uint)(ETileType.BlockWalk | ETileType.BlockVision | ETileType.BlockProjectiles);
            if ((block & (uint)ETileType.BlockWalk) != 0) allow &= ~(uint)ETileType.AllowWalk;
            if ((block & (uint)ETileType.BlockVision) != 0) allow &= ~(uint)ETileType.AllowVision;
            if ((block & (uint)ETileType.BlockProjectiles) != 0) allow &= ~(uint)ETileType.AllowProjectiles;
            return (ETileType)(allow | block | m_Surfaces[i]);
        }

        /// <summary>
        /// Paints the current tile type on every cell within radius meters of (x, z).
        /// </summary>
        public void Paint(float x, float z, float radius)
        {
            uint type = (uint)CurrentPaintingTileType;
            // Values above BlockProjectiles, and these two named types, replace the cell's surface
            // value outright; all other types are channel flags merged into the painted layer.
            bool surface = type > (uint)ETileType.BlockProjectiles || type == (uint)ETileType.Surface_Irreplaceable || type == (uint)ETileType.Blood_Frozen;
            ForCellsInRadius(x, z, radius, i =>
            {
                if (surface)
                    m_Surfaces[i] = type;
                else
                    m_Painted[i] = PaintChannel(m_Painted[i], type);
            });
            // One queued save covers any number of strokes until it runs.
            AddSaveTask();
        }

        /// <summary>
        /// Allow and block of one channel (walk, vision, projectiles) exclude each other.
        /// </summary>
        private static uint PaintChannel(uint cell, uint type)
        {
            uint walk = (uint)(ETileType.AllowWalk | ETileType.BlockWalk);
            uint vision = (uint)(ETileType.AllowVision | ETileType.BlockVision);
            uint projectiles = (uint)(ETileType.AllowProjectiles | ETileType.BlockProjectiles);
            // Any type that is not a walk or vision flag is treated as a projectile flag.
            uint channel = type == (uint)ETileType.AllowWalk || type == (uint)ETileType.BlockWalk ? walk
                : (type == (uint)ETileType.AllowVision || type == (uint)ETileType.BlockVision ? vision : projectiles);
            // Both flags of the channel are cleared before type is set, e.g. painting AllowWalk
            // over BlockWalk leaves only AllowWalk.
            return (cell & ~channel) | type;
        }

        private void ForCellsInRadius(float x, float z, float radius, Action<int> action)
        {
            int cx = (int)((x - m_OriginX) / CellSize);
            int cz = (int)((z - m_OriginZ) / CellSize);
            // Radius is rounded up to whole cells, e.g. 1 m gives r = 2; the distance test below
            // uses cell indices, so the disc is measured in cells.
            int r = (int)Math.Ceiling(radius / CellSize);
            // The loop bounds clip the brush square to the grid, so strokes at the edge or partly
            // off it stay in range.
            for (int j = Math.Max(0, cz - r); j <= Math.Min(m_Height - 1, cz + r); ++j)
            {
                for (int i = Math.Max(0, cx - r); i <= Math.Min(m_Width - 1, cx + r); ++i)
                {
                    // Keeps cells whose index distance from the centre cell is at most r, a disc
                    // 2r + 1 cells across.
                    if ((i - cx) * (i - cx) + (j - cz) * (j - cz) <= r * r)
                        action(j * m_Width + i);
                }
            }
        }

        /// <summary>
        /// Clears the painted data of the channel that the given (block) type belongs to.
        /// </summary>
        public void ClearPainted(ETileType type)
        {
            // Any type other than BlockWalk or BlockVision clears the projectile channel;
            // generated flags and surfaces are kept.
            uint mask = type == ETileType.BlockWalk ? (uint)(ETileType.AllowWalk | ETileType.BlockWalk)
                : (type == ETileType.BlockVision ? (uint)(ETileType.AllowVision | ETileType.BlockVision)
                : (uint)(ETileType.AllowProjectiles | ETileType.BlockProjectiles));
            for (int i = 0; i < m_Painted.Length; ++i)
                m_Painted[i] &= ~mask;
            AddSaveTask();
        }

        public void ClearSurfaces()
        {
            Array.Clear(m_Surfaces, 0, m_Surfaces.Length);
            AddSaveTask();
        }

        #endregion

        #region Generation

        public void SetBackgroundWorker(BackgroundWorker worker)
        {
            m_Worker = worker;
        }

        /// <summary>
        /// Marks the cells a partial generation recomputes (cell coordinates, inclusive).
        /// </summary>
        public void SetRegenerateRegion(int minX, int minZ, int maxX, int maxZ)
        {
            // Corners may come in any order; they are sorted and clamped to the grid, so a region
            // entirely off the grid leaves max below min and counts as unset.
            m_RegionMinX = Math.Max(0, Math.Min(minX, maxX));
            m_RegionMinZ = Math.Max(0, Math.Min(minZ, maxZ));
            m_RegionMaxX = Math.Min(m_Width - 1, Math.Max(minX, maxX));
            m_RegionMaxZ = Math.Min(m_Height - 1, Math.Max(minZ, maxZ));
        }

        public void GenerateFull()
        {
            // The grid is sized to the terrains first; the three passes then call Generate over
            // the whole grid and differ only in their progress label.
            CoverTerrains();
            GenerateHeights();
            GenerateCollisions();
            GenerateFloodFill();
        }

        public void GenerateHeights()
        {
            Generate(0, 0, m_Width - 1, m_Height - 1, "Heights");
        }

        public void GenerateCollisions()
        {
            Generate(0, 0, m_Width - 1, m_Height - 1, "Collisions");
        }

        public void GenerateFloodFill()
        {
            Generate(0, 0, m_Width - 1, m_Height - 1, "Flood fill");
        }

        public void GeneratePartial()
        {
            // Does nothing until a region has been set.
            if (m_RegionMaxX >= m_RegionMinX && m_RegionMaxZ >= m_RegionMinZ)
                Generate(m_RegionMinX, m_RegionMinZ, m_RegionMaxX, m_RegionMaxZ, "Partial");
        }

        /// <summary>
        /// Rebuilds the generated layer; with seedFill only the cells reachable from walkable
        /// painted cells stay walkable.
        /// </summary>
        public void BuildData(bool seedFill)
        {
            // The generated layer is rebuilt over the whole grid before the fill.
            Generate(0, 0, m_Width - 1, m_Height - 1, "Seed fill");
            if (!seedFill)
                return;
            // Breadth-first fill seeded with every cell painted AllowWalk. It spreads to the four
            // neighbours whose merged tile allows walking, so painted blocks stop it.
            bool[] reached = new bool[m_Width * m_Height];
            Queue<int> open = new Queue<int>();
            for (int i = 0; i < m_Painted.Length; ++i)
            {
                if ((m_Painted[i] & (uint)ETileType.AllowWalk) != 0)
                {
                    reached[i] = true;
                    open.Enqueue(i);
                }
            }
            while (open.Count > 0)
            {
                int i = open.Dequeue();
                int x = i % m_Width, z = i / m_Width;
                // -1 marks a neighbour outside the grid; the x tests keep the fill from wrapping
                // from the end of one row to the start of the next.
                foreach (int n in new[] { x > 0 ? i - 1 : -1, x < m_Width - 1 ? i + 1 : -1, z > 0 ? i - m_Width : -1, z < m_Height - 1 ? i + m_Width : -1 })
                {
                    if (n >= 0 && !reached[n] && (GetTile(n % m_Width, n / m_Width) & ETileType.AllowWalk) != 0)
                    {
                        reached[n] = true;
                        open.Enqueue(n);
                    }
                }
            }
            // Only the generated walk flag is removed. With no painted walkable cell nothing is
            // reached, and every generated cell loses walking.
            for (int i = 0; i < m_Generated.Length; ++i)
            {
                if (!reached[i])
                    m_Generated[i] &= ~(uint)ETileType.AllowWalk;
            }
        }

        /// <summary>
        /// Sizes the grid to the level's terrains as they are now.
        /// </summary>
        private void CoverTerrains()
        {
            float minX = 0, minZ = 0, maxX = 0, maxZ = 0;
            bool any = false;
            // The first rectangle sets the bounds and later ones widen them; with no terrain the
            // grid keeps its current size.
            foreach (float[] r in TerrainRectangles())
            {
                minX = any ? Math.Min(minX, r[0]) : r[0];
                minZ = any ? Math.Min(minZ, r[1]) : r[1];
                maxX = any ? Math.Max(maxX, r[2]) : r[2];
                maxZ = any ? Math.Max(maxZ, r[3]) : r[3];
                any = true;
            }
            if (any)
                Resize(minX, minZ, maxX - minX, maxZ - minZ);
        }

        /// <summary>
        /// The level's terrains as rectangles (min x, min z, max x, max z in meters).
        /// </summary>
        private List<float[]> TerrainRectangles()
        {
            List<float[]> rectangles = new List<float[]>();
            foreach (Entity entity in MTerrainManager.Instance.Objects.Values)
            {
                MTerrainTemplate terrain = entity as MTerrainTemplate;
                if (terrain == null)
                    continue;
                float x = terrain.Position.X, z = terrain.Position.Z;
                // Each patch spans 64 m, so a terrain of 2 by 3 patches at (100, 0) covers x 100
                // to 228 and z 0 to 192.
                rectangles.Add(new[] { x, z, x + terrain.PatchesWidth * 64.0f, z + terrain.PatchesHeight * 64.0f });
            }
            return rectangles;
        }

        /// <summary>
        /// Every cell whose centre lies over a terrain is open for walking, vision and projectiles,
        /// the others are closed; the engine's level geometry would close the cells under walls and objects.
        /// </summary>
        private void Generate(int minX, int minZ, int maxX, int maxZ, string step)
        {
            List<float[]> terrains = TerrainRectangles();
            for (int z = minZ; z <= maxZ; ++z)
            {
                // Cancellation is checked per row: rows already done stay recomputed and the rest
                // keep their old values.
                if (m_Worker != null && m_Worker.CancellationPending)
                    return;
                // Cell centre in meters, e.g. row 3 from origin 0 lies at 1.75 m.
                float cz = m_OriginZ + (z + 0.5f) * CellSize;
                for (int x = minX; x <= maxX; ++x)
                {
                    float cx = m_OriginX + (x + 0.5f) * CellSize;
                    // Rectangles are half-open, so a centre exactly on a terrain's max edge falls
                    // outside that terrain.
                    m_Generated[z * m_Width + x] = terrains.Exists(r => cx >= r[0] && cx < r[2] && cz >= r[1] && cz < r[3]) ? AllowAll : 0;
                }
                // Percent of rows done in this range, e.g. row 9 of rows 0 to 19 reports 50.
                if (m_Worker != null && m_Worker.WorkerReportsProgress && maxZ >= minZ)
                    m_Worker.ReportProgress((z - minZ + 1) * 100 / (maxZ - minZ + 1), step);
            }
        }

        #endregion

        #region Visual

        public void SetVisual(ETextureLayer layer)
        {
            m_Visual = layer;
        }

        public void SetVisible(bool visible)
        {
            m_Visible = visible;
        }

        public bool IsVisible
        {
            // True only after both SetVisible(true) and CreateVisual.
            get { return m_Visible && m_VisualCreated; }
        }

        public void SetLayerVisible(ETextureLayer layer, bool visible)
        {
            m_LayerVisible[layer] = visible;
        }

        public bool GetLayerVisible(ETextureLayer layer)
        {
            bool visible;
            return m_LayerVisible.TryGetValue(layer, out visible) && visible;
        }

        public void CreateVisual()
        {
            m_VisualCreated = true;
        }

        public void ClearVisual()
        {
            m_VisualCreated = false;
        }

        public void FillTextureLayers()
        {
            // Uses the merged movement layer when no layer was chosen; a chosen layer is kept.
            if (m_Visual == ETextureLayer.None)
                m_Visual = ETextureLayer.MergedMovementLayer;
        }

        /// <summary>
        /// Hands the painted surfaces to the running game; without a game there is nothing to do.
        /// </summary>
        public void PushSurfaceChanges()
        {
        }

        #endregion

        #region Load and save

        public bool CanEdit()
        {
            string file = GetFileName();
            // Editable when a level is loaded and its file is either missing or not read-only.
            return file != null && (!File.Exists(file) || (File.GetAttributes(file) & FileAttributes.ReadOnly) == 0);
        }

        public bool OpenForEdit()
        {
            string file = GetFileName();
            // A missing file needs no opening; an existing one must be opened with write rights.
            return file != null && (!File.Exists(file) || AlnoTix.FileAccess.Instance.OpenFile(file, true) == EFileRights.Write);
        }

        public void Load()
        {
            string file = GetFileName();
            if (file == null || !File.Exists(file))
            {
                // Without a file the grid shrinks to 0 by 0, which empties all layers.
                Resize(0, 0, 0, 0);
                return;
            }
            using (BinaryReader reader = new BinaryReader(File.OpenRead(file)))
                Read(reader);
        }

        public bool Save()
        {
            string file = GetFileName();
            if (file == null)
                return false;
            // Creates the level folder when needed; File.Create truncates an existing file.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (BinaryWriter writer = new BinaryWriter(File.Create(file)))
                Write(writer);
            // Clearing the task lets the next edit queue a new save.
            m_SaveTask = null;
            return true;
        }

        /// <summary>
        /// Layout: origin x and z as floats, then width and height as ints, then all generated, all
        /// painted and all surface values as uints in index order. Read expects exactly this order.
        /// </summary>
        public void Write(BinaryWriter writer)
        {
            writer.Write(m_OriginX);
            writer.Write(m_OriginZ);
            writer.Write(m_Width);
            writer.Write(m_Height);
            foreach (uint[] layer in new[] { m_Generated, m_Painted, m_Surfaces })
            {
                foreach (uint cell in layer)
                    writer.Write(cell);
            }
        }

        public void Read(BinaryReader reader)
        {
            float originX = reader.ReadSingle();
            float originZ = reader.ReadSingle();
            int width = reader.ReadInt32();
            int height = reader.ReadInt32();
            // Resize allocates layers of the stored size; every cell is then overwritten from the
            // file, so no earlier data remains.
            Resize(originX, originZ, width * CellSize, height * CellSize);
            // The array list is built after Resize, so it names the newly allocated layers.
            foreach (uint[] layer in new[] { m_Generated, m_Painted, m_Surfaces })
            {
                for (int i = 0; i < layer.Length; ++i)
                    layer[i] = reader.ReadUInt32();
            }
        }

        /// <summary>
        /// Queues one save of the grid with the save service.
        /// </summary>
        public void AddSaveTask()
        {
            if (m_SaveTask != null)
                return;
            m_SaveTask = new AiGridSaveTask(this);
            // Without a save service the task is still recorded, so later edits queue nothing
            // until Save runs.
            SaveService saveService = ToolFramework.Instance.ServiceManagerInstance.GetService<SaveService>();
            if (saveService != null)
                saveService.AddSaveTask(m_SaveTask);
        }

        /// <summary>
        /// Runs the queued save now.
        /// </summary>
        public void ExecuteSaveTask()
        {
            AiGridSaveTask task = m_SaveTask;
            if (task == null)
                return;
            SaveService saveService = ToolFramework.Instance.ServiceManagerInstance.GetService<SaveService>();
            // The task is taken out of the service's queue before it is run directly.
            if (saveService != null)
                saveService.RemoveSaveTask(task);
            task.DoExecute();
        }

        #endregion
    }
}
