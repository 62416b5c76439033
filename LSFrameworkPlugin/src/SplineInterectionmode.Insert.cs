using System;
using BelraLor;

namespace DortaLor
{
    public partial class SplineInterectionMode
    {
        /// <summary>
        /// The index of the node that starts the segment nearest to the position, so a new point
        /// goes after it; -1 while the selected spline has fewer than two nodes. A looping spline
        /// also offers the segment from its last node back to the first.
        /// </summary>
        private unsafe int FindBestInsertionIndex(Vector3 pos)
        {
            MSpline spline = MSplineTool.Instance.GetSelectedSpline();
            if (spline == null)
                return -1;
            ls.SplineTemplate* template = spline.GetSplineTemplate();
            int count = (int)template->Nodes.Size;
            if (count < 2)
                return -1;

            int segments = template->Looping ? count : count - 1;
            int best = -1;
            float bestDistance = float.MaxValue;
            for (int i = 0; i < segments; ++i)
            {
                Vector3 a = NodePosition(template, i);
                Vector3 b = NodePosition(template, (i + 1) % count);
                Vector3 ab = b - a;
                float lengthSquared = ab.LengthSquared;
                float t = lengthSquared > 0.0f ? (pos - a).Dot(ab) / lengthSquared : 0.0f;
                t = Math.Max(0.0f, Math.Min(1.0f, t));
                Vector3 closest = a + ab * t;
                float distance = (pos - closest).LengthSquared;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = i;
                }
            }
            return best;
        }

        private static unsafe Vector3 NodePosition(ls.SplineTemplate* template, int index)
        {
            ls.Vector3 p = template->Nodes.Items[index]->Position;
            return new Vector3(p.x, p.y, p.z);
        }
    }
}
