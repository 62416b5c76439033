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
    /// shows inside it. The start sets it as ToolFramework.RayCaster and BoxPicker. The level's
    /// objects carry no pick type of their own, so a type mask asking only for the terrain hits
    /// none of them.
    /// </summary>
    public class LevelObjectPicker : IRayCaster, IBoxPicker
    {
        private static readonly int s_TerrainType = new SelectOptions().GetTerrainType();

        public virtual PickResult Pick(Ray ray, bool bPickVisual, int types, bool bIgnoreDetached = false)
        {
            PickResult nearest = new PickResult();
            if ((types & ~s_TerrainType) == 0)
                return nearest;

            foreach (Entity entity in GetPickableObjects(bIgnoreDetached))
            {
                EditableObject.Bound bound = new EditableObject.Bound();
                entity.get_Bound(ref bound);
                float distance;
                Vector3 normal;
                if (IntersectBox(ray, bound, out distance, out normal) && (!nearest.Hit || distance < nearest.Distance))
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
            if (camera == null || size.X <= 0 || size.Y <= 0 || (types & ~s_TerrainType) == 0)
                return results;

            foreach (Entity entity in GetPickableObjects(true))
            {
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
        /// Where the ray, within its length, enters the box (slab test), with the normal of the
        /// face it enters through; a ray starting inside the box hits it at distance 0.
        /// </summary>
        private static bool IntersectBox(Ray ray, EditableObject.Bound bound, out float distance, out Vector3 normal)
        {
            float[] origin = { ray.Position.X, ray.Position.Y, ray.Position.Z };
            float[] direction = { ray.Direction.X, ray.Direction.Y, ray.Direction.Z };
            float[] min = { bound.Min.X, bound.Min.Y, bound.Min.Z };
            float[] max = { bound.Max.X, bound.Max.Y, bound.Max.Z };
            float near = 0.0f, far = ray.Length;
            int enterAxis = -1;
            distance = 0.0f;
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
