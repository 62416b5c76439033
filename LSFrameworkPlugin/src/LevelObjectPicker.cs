using System;
using System.Collections.Generic;
using System.Drawing;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Picks the objects of the loaded level (the registered entities with a level name that may be
    /// picked) by their positions and bounds: a ray hits the nearest object whose bounding box it
    /// passes through, and a screen rectangle takes every object whose position the current camera
    /// shows inside it; a terrain is hit where the ray meets its surface. The start sets it as
    /// ToolFramework.RayCaster and BoxPicker. An object is taken only when the type mask holds the
    /// pick type of its kind (its template's type).
    /// </summary>
    public class LevelObjectPicker : IRayCaster, IBoxPicker
    {
        private static readonly int s_TerrainType = new SelectOptions().GetTerrainType();

        public virtual PickResult Pick(Ray ray, bool bPickVisual, int types, bool bIgnoreDetached = false)
        {
            PickResult nearest = new PickResult();
            foreach (Entity entity in GetPickableObjects(bIgnoreDetached))
            {
                int type = GetPickType(entity);
                if ((types & type) == 0)
                    continue;
                EditableObject.Bound bound = new EditableObject.Bound();
                entity.get_Bound(ref bound);
                float distance;
                Vector3 normal;
                bool hit = type == s_TerrainType ? IntersectTerrain(ray, (MGameObjectTemplate)entity, out distance, out normal) : IntersectBox(ray, bound, out distance, out _, out normal);
                if (hit && (!nearest.Hit || distance < nearest.Distance))
                    nearest = new PickResult(entity.GUID, ray.Position + ray.Direction * distance, normal, distance);
            }
            return nearest;
        }

        /// <summary>
        /// The rectangle is in client pixels of the level view, whose size the game keeps
        /// (Game.WindowDimension); without a camera or a size nothing is picked.
        /// </summary>
        public virtual List<PickResult> BoxPick(float x, float y, float width, float height, int types)
        {
            List<PickResult> results = new List<PickResult>();
            IGame game = ToolFramework.Instance.Game;
            AlnoTix.Camera camera = game != null ? game.CurrentCamera : null;
            Point size = game != null ? game.WindowDimension : Point.Empty;
            if (camera == null || size.X <= 0 || size.Y <= 0)
                return results;

            foreach (Entity entity in GetPickableObjects(true))
            {
                if ((types & GetPickType(entity)) == 0)
                    continue;
                // Project gives -1..1 from left to right and bottom to top, and the depth.
                Vector3 screen = camera.Project(entity.Position);
                float screenX = (screen.X + 1.0f) * 0.5f * size.X;
                float screenY = (1.0f - screen.Y) * 0.5f * size.Y;
                if (screen.Z > 0 && screenX >= x && screenX <= x + width && screenY >= y && screenY <= y + height)
                    results.Add(new PickResult(entity.GUID, entity.Position, new Vector3(0, 0, 1), screen.Z));
            }
            return results;
        }

        private static List<Entity> GetPickableObjects(bool bIgnoreDetached)
        {
            List<Entity> objects = new List<Entity>();
            foreach (Entity entity in EntityRegistry.Instance.RegisteredObjects)
            {
                if (!string.IsNullOrEmpty(entity.LevelName) && entity.Pickable && entity.IsPickable && (entity.IsAttachedToScene || !bIgnoreDetached))
                    objects.Add(entity);
            }
            return objects;
        }

        /// <summary>
        /// The pick type of the object's kind: that of its template's type in the engine, or, for
        /// an object without a template, of its own type.
        /// </summary>
        private static unsafe int GetPickType(Entity entity)
        {
            MGameObjectTemplate gameObject = entity as MGameObjectTemplate;
            if (gameObject == null || gameObject.GetTemplate() == null)
                return SelectOptions.GetPickType(entity.TypeId);
            sbyte* type = ls.GameObjectTemplate.GetTypeId(gameObject.GetTemplate())->mData;
            return SelectOptions.GetPickType(type != null ? new string(type) : string.Empty);
        }

        /// <summary>
        /// Where the ray, within its length, first comes down onto the surface of the terrain's
        /// patch grid (which starts at the terrain's position): walked a metre at a time from where
        /// it enters the grid to where it leaves it, then narrowed down by halves; the normal points up.
        /// </summary>
        private static unsafe bool IntersectTerrain(Ray ray, MGameObjectTemplate terrain, out float distance, out Vector3 normal)
        {
            ls.Terrain* surface = GameObjects.Ext.GetTerrain((eoc.TerrainTemplate*)terrain.GetTemplate());
            Vector3 corner = terrain.Position;
            EditableObject.Bound grid = new EditableObject.Bound();
            grid.Min = new Vector3(corner.X, float.MinValue, corner.Z);
            grid.Max = new Vector3(corner.X + surface->PatchesX * ls.Terrain.PatchSize, float.MaxValue, corner.Z + surface->PatchesY * ls.Terrain.PatchSize);
            float near, far;
            bool hit = IntersectBox(ray, grid, out near, out far, out normal);
            normal = new Vector3(0, 1, 0);
            distance = 0.0f;
            float above = HeightAboveTerrain(ray, surface, corner, near);
            int steps = hit ? (int)Math.Ceiling(far - near) : 0;
            for (int step = 0; step < steps; step++)
            {
                float from = near + step, to = Math.Min(from + 1.0f, far);
                float next = HeightAboveTerrain(ray, surface, corner, to);
                if (above > 0.0f && next <= 0.0f)
                {
                    for (int i = 0; i < 24; i++)
                    {
                        float middle = (from + to) * 0.5f;
                        if (HeightAboveTerrain(ray, surface, corner, middle) > 0.0f)
                            from = middle;
                        else
                            to = middle;
                    }
                    distance = to;
                    return true;
                }
                above = next;
            }
            return false;
        }

        /// <summary>
        /// How far the ray's point at the distance lies above the terrain's surface (at the grid's
        /// side where the point, rounded, falls just off it).
        /// </summary>
        private static unsafe float HeightAboveTerrain(Ray ray, ls.Terrain* surface, Vector3 corner, float distance)
        {
            Vector3 point = ray.Position + ray.Direction * distance - corner;
            return point.Y - surface->GetHeight(Math.Max(0, Math.Min(point.X, surface->PatchesX * ls.Terrain.PatchSize)), Math.Max(0, Math.Min(point.Z, surface->PatchesY * ls.Terrain.PatchSize)));
        }

        /// <summary>
        /// Where the ray, within its length, enters the box (slab test) and leaves it (or ends), with
        /// the normal of the face it enters through; a ray starting inside the box hits it at distance 0.
        /// </summary>
        private static bool IntersectBox(Ray ray, EditableObject.Bound bound, out float distance, out float exit, out Vector3 normal)
        {
            float[] origin = { ray.Position.X, ray.Position.Y, ray.Position.Z };
            float[] direction = { ray.Direction.X, ray.Direction.Y, ray.Direction.Z };
            float[] min = { bound.Min.X, bound.Min.Y, bound.Min.Z };
            float[] max = { bound.Max.X, bound.Max.Y, bound.Max.Z };
            float near = 0.0f, far = ray.Length;
            int enterAxis = -1;
            distance = exit = 0.0f;
            normal = -ray.Direction;

            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(direction[axis]) < 1e-8f)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis])
                        return false;
                    continue;
                }
                float t1 = (min[axis] - origin[axis]) / direction[axis];
                float t2 = (max[axis] - origin[axis]) / direction[axis];
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > near)
                {
                    near = t1;
                    enterAxis = axis;
                }
                far = Math.Min(far, t2);
                if (near > far)
                    return false;
            }

            distance = near;
            exit = far;
            if (enterAxis >= 0)
            {
                float[] faceNormal = new float[3];
                faceNormal[enterAxis] = direction[enterAxis] > 0 ? -1.0f : 1.0f;
                normal = new Vector3(faceNormal[0], faceNormal[1], faceNormal[2]);
            }
            return true;
        }
    }
}
