using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

// Stand-in for the engine's gizmo of a wall construction (ls::WallConstructionGizmo): it shows the
// pieces and intersections of the construction's template, each at its place in the level, and a
// ray picks the one it meets first. The engine gives each part its place; here they stand in a row
// along x from where the construction stands, one metre apart (its walls' pieces one after another,
// then its intersections), each a ball of half a metre's radius around its place. Nothing is drawn.
namespace ls
{
    public unsafe struct WallConstructionGizmo
    {
        public GameObjectTemplate* mTemplate;
    }

    public static unsafe partial class Globals
    {
        public static WallConstructionGizmo* WallConstructionGizmo_Create(GameObjectTemplate* template)
        {
            WallConstructionGizmo* gizmo = (WallConstructionGizmo*)Marshal.AllocHGlobal(sizeof(WallConstructionGizmo));
            gizmo->mTemplate = template;
            return gizmo;
        }

        public static void WallConstructionGizmo_Destroy(WallConstructionGizmo* gizmo)
        {
            Marshal.FreeHGlobal((IntPtr)gizmo);
        }

        /// <summary>
        /// The id of the part that the ray (its direction of unit length) meets first within its
        /// length, the construction standing at translate, with how far along the ray; empty when it
        /// meets none.
        /// </summary>
        public static Guid WallConstructionGizmo_Pick(WallConstructionGizmo* gizmo, Vector3 translate, Vector3 origin, Vector3 direction, float length, out float distance)
        {
            List<Guid> parts = Template_GetWalls(gizmo->mTemplate).SelectMany(wall => wall).Concat(Template_GetIntersections(gizmo->mTemplate)).ToList();
            Guid picked = Guid.Empty;
            distance = length;
            for (int i = 0; i < parts.Count; ++i)
            {
                // From the ray's origin to the part's place: how far along the ray, and how far off it.
                float x = translate.x + i - origin.x, y = translate.y - origin.y, z = translate.z - origin.z;
                float along = x * direction.x + y * direction.y + z * direction.z;
                float off = x * x + y * y + z * z - along * along;
                if (off > 0.25f)
                    continue;
                float hit = along - (float)Math.Sqrt(0.25f - off);
                if (hit >= 0 && hit < distance)
                {
                    picked = parts[i];
                    distance = hit;
                }
            }
            return picked;
        }
    }
}
