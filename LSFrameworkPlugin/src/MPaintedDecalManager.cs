using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Keeps the decal painter's preview decal (material, projection, size, depth, rotation and
    /// their random ranges) and places painted decals with it: decals of the level (the decal
    /// manager keeps them, with their type, id, material, size and depth, in the level's bank).
    /// The engine projects each onto the meshes of the level where it stands; the polygons so
    /// generated are kept by the decal's id until the decal is generated again.
    /// </summary>
    public class MPaintedDecalManager
    {
        private static MPaintedDecalManager s_Instance;

        private readonly Dictionary<string, int> m_PlacedDecals = new Dictionary<string, int>();
        private readonly Random m_Random = new Random();
        private bool m_OpenForEdit;
        private bool m_DecalsVisible = true;
        private bool m_PreviewVisible;
        private Ray m_PreviewRay;
        private int m_PreviewPolygonCount;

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

        /// <summary>
        /// The polygons generated for the painted decals that are in the level.
        /// </summary>
        public int GetTotalPolygonCount()
        {
            int total = 0, count;
            foreach (MDecal decal in GetPaintedDecals())
            {
                if (m_PlacedDecals.TryGetValue(decal.DecalUUID, out count))
                    total += count;
            }
            return total;
        }

        public int GetPreviewPolygonCount()
        {
            return m_PreviewVisible ? m_PreviewPolygonCount : 0;
        }

        public void ShowPreviewDecal(Ray ray)
        {
            m_PreviewRay = ray;
            m_PreviewVisible = PreviewDecalMaterial != null;
            PickResult pick = Pick(ray);
            m_PreviewPolygonCount = pick.Hit ? CountPolygons(pick.Position, PreviewDecalSize, PreviewDecalDepth) : 0;
        }

        public void HidePreviewDecal()
        {
            m_PreviewVisible = false;
        }

        /// <summary>
        /// Places a painted decal of the loaded level with the preview's settings where the ray
        /// hits the level, as one undo step. Nothing is placed without a material, while the data
        /// is not open for edit, or where the ray hits nothing.
        /// </summary>
        public unsafe void PlacePreviewDecal(Ray ray)
        {
            if (!m_OpenForEdit || String.IsNullOrEmpty(PreviewDecalMaterial))
                return;

            m_PreviewRay = ray;
            PickResult pick = Pick(ray);
            string level = ToolFramework.Instance.Game != null ? ToolFramework.Instance.Game.CurrentLevel : null;
            string bank = MGameObjectController.GetLevelTemplateBank(level);
            if (!pick.Hit || bank == null)
                return;

            // Each decal gets its own random size and rotation within the ranges.
            if (PreviewDecalRandomSizeEnabled)
                PreviewDecalSize = PreviewDecalRandomSizeMin + (float)m_Random.NextDouble() * (PreviewDecalRandomSizeMax - PreviewDecalRandomSizeMin);
            if (PreviewDecalRandomRotationEnabled)
                PreviewDecalRotation = PreviewDecalRandomRotationMin + (float)m_Random.NextDouble() * (PreviewDecalRandomRotationMax - PreviewDecalRandomRotationMin);

            CommandService commandService = ToolFramework.Instance.ServiceManagerInstance.GetService<CommandService>();
            CreateCommand command = new CreateCommand();
            command.Identifier = "Paint decal";
            commandService.StartCommand(command);
            EntityNewOperation createOperation = new EntityNewOperation();
            commandService.AddOperationToCurrentCommand(createOperation);

            // Made from the painter's decal of its id rather than from a root template, it is an
            // object of the level (which can be deleted), not a root template.
            string decalUUID = Guid.NewGuid().ToString();
            ls.GameObjectTemplate* template = ls.Globals.Template_Create("decal", Guid.NewGuid(), "PaintedDecal");
            template->mRootTemplate.Set(decalUUID);
            template->mLevelName.Set(level);
            template->mFileName.Set(bank);
            template->mTranslate = new ls.Vector3 { x = pick.Position.X, y = pick.Position.Y, z = pick.Position.Z };
            template->mRotate = new ls.Vector3 { y = PreviewDecalRotation };
            MGameObjectController kind;
            MDecal decal = (MDecal)MGameObjectController.Wrap(null, template, out kind);
            decal.DecalType = EDecalType.EDecalType_DecalPainted;
            decal.DecalUUID = decalUUID;
            decal.Material = PreviewDecalMaterial;
            decal.DecalSize = PreviewDecalSize;
            decal.DecalDepth = PreviewDecalDepth;
            kind.AddObject(decal, true);
            createOperation.SetEntity(decal);
            commandService.StopCommand();
            RegenerateDecal(decal.DecalUUID);

            if (DecalPlaced != null)
                DecalPlaced(this, EventArgs.Empty);
        }

        /// <summary>
        /// Paints the new material over the placed decals that use the old one.
        /// </summary>
        public void ReplaceMaterial(string oldMaterialGUID, string newMaterialGUID)
        {
            foreach (MDecal decal in GetPaintedDecals())
            {
                if (decal.Material == oldMaterialGUID)
                    decal.Material = newMaterialGUID;
            }
        }

        /// <summary>
        /// Projects the painted decal with the id onto the level again where it now stands.
        /// </summary>
        public void RegenerateDecal(string decalUUID)
        {
            foreach (MDecal decal in GetPaintedDecals())
            {
                if (decal.DecalUUID == decalUUID)
                    m_PlacedDecals[decalUUID] = CountPolygons(decal.Position, decal.DecalSize, decal.DecalDepth);
            }
        }

        /// <summary>
        /// Placing and regenerating project a decal at once; nothing waits for a later frame.
        /// </summary>
        public void Update(double currentTime, float deltaTime)
        {
        }

        /// <summary>
        /// The painted decals are decals of the level, which the decal manager's save writes; the
        /// polygons are generated again when the level starts.
        /// </summary>
        public void Save()
        {
        }

        /// <summary>
        /// Generates the painted decals of the level that started.
        /// </summary>
        public void OnLevelStarted()
        {
            foreach (MDecal decal in GetPaintedDecals())
                RegenerateDecal(decal.DecalUUID);
        }

        public void OnLevelUnloaded()
        {
            m_PlacedDecals.Clear();
            m_PreviewVisible = false;
            m_OpenForEdit = false;
        }

        private static List<MDecal> GetPaintedDecals()
        {
            List<MDecal> decals = new List<MDecal>();
            foreach (Entity entity in MDecalManager.Instance.Objects.Values)
            {
                MDecal decal = entity as MDecal;
                if (decal != null && decal.DecalType == EDecalType.EDecalType_DecalPainted)
                    decals.Add(decal);
            }
            return decals;
        }

        private static PickResult Pick(Ray ray)
        {
            IRayCaster rayCaster = ToolFramework.Instance.RayCaster;
            return (rayCaster != null ? rayCaster.Pick(ray, true, -1) : null) ?? new PickResult();
        }

        /// <summary>
        /// The triangles of the level's meshes that a decal projected down at the position
        /// reaches: those whose bounds meet the decal's box (size across, depth deep).
        /// </summary>
        private static unsafe int CountPolygons(Vector3 position, float size, float depth)
        {
            float[] center = { position.X, position.Y, position.Z };
            float[] half = { size * 0.5f, depth * 0.5f, size * 0.5f };
            int count = 0;
            foreach (Entity entity in EntityRegistry.Instance.RegisteredObjects)
            {
                MGameObjectTemplate placed = entity as MGameObjectTemplate;
                ls.IGameObject* mesh = placed != null && !(entity is MDecal) && !String.IsNullOrEmpty(entity.LevelName) ? placed.GetClientGameObject() : null;
                for (int t = 0; mesh != null && t + 2 < mesh->mIndexCount; t += 3)
                {
                    bool meets = true;
                    for (int axis = 0; axis < 3; ++axis)
                    {
                        float min = float.MaxValue, max = float.MinValue;
                        for (int corner = 0; corner < 3; ++corner)
                        {
                            float value = mesh->mVertices[mesh->mIndices[t + corner] * 3 + axis];
                            min = Math.Min(min, value);
                            max = Math.Max(max, value);
                        }
                        meets = meets && min <= center[axis] + half[axis] && max >= center[axis] - half[axis];
                    }
                    if (meets)
                        count++;
                }
            }
            return count;
        }
    }
}
