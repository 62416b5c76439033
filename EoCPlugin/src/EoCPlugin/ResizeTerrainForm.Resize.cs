/*
 * Converts the terrain's patch counts into meters at 64 m per patch for the form's inputs. A
 * resize is applied through MTerrainManager either in patches or in meters rounded outward to
 * whole patches. The constructor sets these size fields before InitializeComponent and the helpers
 * that fill the inputs and preview, which read them.
 */
using System;

namespace EoCPlugin
{
    public partial class ResizeTerrainForm
    {
        private const int PatchMeters = 64;

        private readonly MTerrainTemplate m_Terrain;

        public ResizeTerrainForm(MTerrainTemplate terrain)
        {
            m_Terrain = terrain;
            m_PatchesW = terrain.PatchesWidth;
            m_PatchesH = terrain.PatchesHeight;
            // For example, 8 patches wide gives 512 m.
            m_MetersW = m_PatchesW * PatchMeters;
            m_MetersH = m_PatchesH * PatchMeters;
            InitializeComponent();
            ResetNumericInputs();
            RecalculateMinValues();
            UpdateDimensionsPreview();
        }

        private bool DoResizePatches(int left, int right, int bot, int top)
        {
            // Each argument is a per-side patch count, and the manager's result is passed back.
            return MTerrainManager.Instance.ResizeTerrain(m_Terrain, left, right, bot, top);
        }

        /// <summary>
        /// Meters are rounded to whole patches on each side, away from zero, as the preview shows.
        /// </summary>
        private bool DoResizeMeters(int left, int right, int bot, int top)
        {
            return DoResizePatches(ToPatches(left), ToPatches(right), ToPatches(bot), ToPatches(top));
        }

        private static int ToPatches(int meters)
        {
            // Rounds away from zero: 65 m gives 2 patches, -65 gives -2, 64 gives 1 and 0 gives 0.
            return Math.Sign(meters) * (int)Math.Ceiling(Math.Abs(meters) / (float)PatchMeters);
        }
    }
}
