/*
 * Finds the nearest visual-tree ancestor of type T.
 */
using System.Windows;
using System.Windows.Media;

namespace Journal.JournalEditor.MVVM.Controls.SelectorEditors
{
    public static class DependencyObjectHelper
    {
        public static T FindVisualAncestor<T>(DependencyObject child) where T : DependencyObject
        {
            if (child == null)
                return null;

            // The search starts at the parent, so the child itself never matches; without a match
            // the loop ends with child null, giving null.
            while ((child = VisualTreeHelper.GetParent(child)) != null)
            {
                if (typeof(T).IsAssignableFrom(child.GetType()))
                {
                    break;
                }
            }

            return child as T;
        }
    }
}
