using System.Collections.Generic;

// Stand-in for the engine type ls::Terrain (a loaded terrain, split into square patches of 64
// meters): its patch grid and layer visibility, and the height of its surface. It keeps no heights
// (no brush of the editor raises any), so its surface is flat at the terrain's own height.
namespace ls
{
    public unsafe struct Terrain
    {
        public const int PatchSize = 64;

        public int TerrainId;
        public int PatchesX;
        public int PatchesY;
        public ITerrainPhysics* TerrainPhysics;
        public ulong HiddenLayers;

        public uint NumPatches
        {
            get { return (uint)(PatchesX * PatchesY); }
        }

        public void SetLayerVisible(int layerIndex, bool visible)
        {
            if (layerIndex < 0 || layerIndex >= 64)
                return;
            if (visible)
                HiddenLayers &= ~(1UL << layerIndex);
            else
                HiddenLayers |= 1UL << layerIndex;
        }

        public bool IsLayerVisible(int layerIndex)
        {
            return layerIndex < 0 || layerIndex >= 64 || (HiddenLayers & (1UL << layerIndex)) == 0;
        }

        /// <summary>
        /// The height of the surface over a point of the patch grid (x and z in meters from the
        /// grid's corner), from the terrain's own height.
        /// </summary>
        public float GetHeight(float x, float z)
        {
            return 0.0f;
        }

        /// <summary>
        /// Grows or shrinks the patch grid on each side (negative counts remove patches); a
        /// terrain keeps at least one patch each way.
        /// </summary>
        public bool Resize(int left, int right, int bottom, int top)
        {
            int width = PatchesX + left + right;
            int height = PatchesY + bottom + top;
            if (width < 1 || height < 1)
                return false;
            PatchesX = width;
            PatchesY = height;
            return true;
        }
    }
}
