/*
 * Collects every Visual descendant of a WPF element in depth-first pre-order, listing each node
 * before its own children.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace BelraLor
{
    public static class VisualObjectExtension
    {
        public static List<Visual> GetChildren(this Visual parent)
        {
            // A null parent gives null rather than an empty list.
            if (parent == null)
            {
                return null;
            }

            List<Visual> children = new List<Visual>();
            GetChildren(parent, children);
            return children;
        }

        private static void GetChildren(Visual parent, List<Visual> children)
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                // Children that are not a Visual, such as Visual3D, are skipped together with
                // their whole subtrees.
                Visual v = VisualTreeHelper.GetChild(parent, i) as Visual;
                if (v != null)
                {
                    children.Add(v);
                    if (VisualTreeHelper.GetChildrenCount(v) > 0)
                    {
                        GetChildren(v, children);
                    }
                }
            }
        }
    }
}
