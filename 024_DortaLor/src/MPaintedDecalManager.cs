using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Keeps the decal painter's preview decal (material, projection, size, depth, rotation and
    /// their random ranges) and the painted decals placed with it; the engine projects them onto
    /// the level.
    /// </summary>
    public class MPaintedDecalManager
    {
        private static MPaintedDecalManager s_Instance;

        private readonly Dictionary<string, string> m_PlacedDecals = new Dictionary<string, string>();
        private readonly Random m_Random = new Random();
        private bool m_OpenForEdit;
        private bool m_DecalsVisible = true;
        private bool m_PreviewVisible;
        private Ray m_PreviewRay;
        private int m_PreviewPolygonCount;
        private int m_TotalPolygonCount;

        public static MPaintedDecalManager Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new MPaintedDecalManager();
                return s_Instance;
            }
        }

        /// <summary>
        /// Raised each time a painted decal is placed.
        /// </summary>
        public event EventHandler DecalPlaced;

        public string PreviewDecalMaterial { get; set; }
        public int PreviewDecalProjectionType { get; set; }
        public float PreviewDecalSize { get; set; } = 1.0f;
        public float PreviewDecalDepth { get; set; } = 1.0f;
        public float PreviewDecalRotation { get; set; }
        public bool PreviewDecalRandomSizeEnabled { get; set; }
        public bool PreviewDecalRandomRotationEnabled { get; set; }
        public float PreviewDecalRandomSizeMin { get; set; } = 1.0f;
        public float PreviewDecalRandomSizeMax { get; set; } = 1.0f;
        public float PreviewDecalRandomRotationMin { get; set; }
        public float PreviewDecalRandomRotationMax { get; set; }

        public bool DecalsVisible
        {
            get { return m_DecalsVisible; }
        }

        public bool IsOpenForEdit()
        {
            return m_OpenForEdit;
        }

        /// <summary>
        /// Opens the painted decal data for edit; the data stays open until the level unloads.
        /// </summary>
        public bool OpenForEdit()
        {
            m_OpenForEdit = true;
            return m_OpenForEdit;
        }

        public void ToggleDecalVisibility()
        {
            m_DecalsVisible = !m_DecalsVisible;
        }

        public int GetTotalPolygonCount()
        {
            return m_TotalPolygonCount;
        }

        public int GetPreviewPolygonCount()
        {
            return m_PreviewVisible ? m_PreviewPolygonCount : 0;
        }

        public void ShowPreviewDecal(Ray ray)
        {
            m_PreviewRay = ray;
            m_PreviewVisible = PreviewDecalMaterial != null;
        }

        public void HidePreviewDecal()
        {
            m_PreviewVisible = false;
        }

        /// <summary>
        /// Places a decal with the preview's settings where the ray points. Nothing is placed
        /// without a material or while the data is not open for edit.
        /// </summary>
        public void PlacePreviewDecal(Ray ray)
        {
            if (!m_OpenForEdit || String.IsNullOrEmpty(PreviewDecalMaterial))
                return;

            m_PreviewRay = ray;
            m_PlacedDecals.Add(Guid.NewGuid().ToString(), PreviewDecalMaterial);
            m_TotalPolygonCount += m_PreviewPolygonCount;

            // The next preview gets its own random size and rotation within the ranges.
            if (PreviewDecalRandomSizeEnabled)
                PreviewDecalSize = PreviewDecalRandomSizeMin + (float)m_Random.NextDouble() * (PreviewDecalRandomSizeMax - PreviewDecalRandomSizeMin);
            if (PreviewDecalRandomRotationEnabled)
                PreviewDecalRotation = PreviewDecalRandomRotationMin + (float)m_Random.NextDouble() * (PreviewDecalRandomRotationMax - PreviewDecalRandomRotationMin);

            if (DecalPlaced != null)
                DecalPlaced(this, EventArgs.Empty);
        }

        /// <summary>
        /// Paints the new material over the placed decals that use the old one.
        /// </summary>
        public void ReplaceMaterial(string oldMaterialGUID, string newMaterialGUID)
        {
            foreach (string uuid in new List<string>(m_PlacedDecals.Keys))
            {
                if (m_PlacedDecals[uuid] == oldMaterialGUID)
                    m_PlacedDecals[uuid] = newMaterialGUID;
            }
        }

        public void RegenerateDecal(string decalUUID)
        {
        }

        public void Update(double currentTime, float deltaTime)
        {
        }

        public void Save()
        {
        }

        public void OnLevelStarted()
        {
        }

        public void OnLevelUnloaded()
        {
            m_PlacedDecals.Clear();
            m_TotalPolygonCount = 0;
            m_PreviewVisible = false;
            m_OpenForEdit = false;
        }
    }
}
