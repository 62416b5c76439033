/*
 * Extension methods for searching WPF element trees. Moving up a step uses the visual parent for
 * Visual and Visual3D objects and the logical parent for anything else, so one walk can cross from
 * one tree to the other. The child searches try the logical children first and fall back to the
 * visual children, and each child repeats that same search below it. There are also point hit
 * testing and ancestor lookup by type or by Name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Collections;
using System.Windows.Resources;

namespace BelraLor
{
    public static class DependencyObjectExtension
    {
        public static List<HitTestResult> HitTest(this Visual current, Point p)
        {
            var hitTestResults = new List<HitTestResult>();
            // Returning Continue collects every hit under the point instead of stopping at the
            // first one.
            VisualTreeHelper.HitTest(current, null, r =>
            {
                hitTestResults.Add(r);
                return HitTestResultBehavior.Continue;
            }, new PointHitTestParameters(p));
            return hitTestResults;
        }

        /// <summary>
        /// Unlike GetParentOfType, this checks the starting object itself first.
        /// </summary>
        public static T GetCurrentOrParentOfType<T>(this DependencyObject child) where T : DependencyObject
        {
            if (child == null) return null;

            var parent = child as T;

            if (parent == null)
                parent = child.GetParentOfType<T>();

            return parent;
        }

        /// <summary>
        /// Recursive: each level moves up one parent with GetParent, so the nearest ancestor of
        /// type T is returned, or null at the top of the tree.
        /// </summary>
        public static T GetParentOfType<T>(this DependencyObject child) where T : DependencyObject
        {
            if (child == null) return null;

            //get parent item
            DependencyObject parentObject = GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;

            if (parent == null)
                parent = parentObject.GetParentOfType<T>();

            return parent;
        }

        /// <summary>
        /// Lazy, and leaves out the starting object; each step is decided by GetParent at the time
        /// it is enumerated.
        /// </summary>
        public static IEnumerable<DependencyObject> EnumerateAncestors(this DependencyObject child)
        {
            if (child == null) yield break;

            var parent = GetParent(child);
            while (parent != null)
            {
                yield return parent;
                parent = GetParent(parent);
            }
        }

        public static IEnumerable<T> EnumerateAncestors<T>(this DependencyObject child) where T : DependencyObject
        {
            return EnumerateAncestors(child).OfType<T>();
        }

        /// <summary>
        /// Checks the starting object before its ancestors, and compares the Name value with
        /// ordinary string equality.
        /// </summary>
        public static DependencyObject SearchUpByName(this DependencyObject child, string name)
        {
            for (var parent = child; parent != null; parent = GetParent(parent))
                if (parent.GetValue(FrameworkElement.NameProperty) as string == name)
                    return parent;
            return null;
        }



        /// <summary>
        /// Search is depth-first: a child is tested, then everything below it, before the next
        /// sibling. The visual tree is tried only when the logical search finds nothing and the
        /// parent is a Visual or Visual3D.
        /// </summary>
        public static T GetChildOfType<T>(this DependencyObject parent) where T : DependencyObject
        {
            var result = parent.GetChildOfTypeFromLogicalTree<T>();

            // no T found in the logical tree doesn't mean it cannot be found in the visual one

            if (result != null)
                return result;
            else
                return parent is Visual || parent is System.Windows.Media.Media3D.Visual3D ? parent.GetChildOfTypeFromVisualTree<T>() : null;
        }

        #region private methods
        static DependencyObject GetParent(DependencyObject child)
        {
            return (child is Visual || child is System.Windows.Media.Media3D.Visual3D) ? VisualTreeHelper.GetParent(child) : LogicalTreeHelper.GetParent(child);
        }

        static T GetChildOfTypeFromLogicalTree<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (parent == null) return null;

            //iterate over all of the child elements
            foreach (var child in LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>())
            {
                //if the child is of type T we return
                var result = child as T ?? child.GetChildOfType<T>();

                if (result != null) return result;
            }

            //no matches found, return null
            return null;
        }

        static T GetChildOfTypeFromVisualTree<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (parent == null) return null;

            // GetChildrenCount is read again on each pass of the loop.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                //if the child is of type T we return
                var result = child as T ?? child.GetChildOfType<T>();

                if (result != null) return result;
            }

            //no matches found, return null
            return null;
        }
        #endregion
    }
}
