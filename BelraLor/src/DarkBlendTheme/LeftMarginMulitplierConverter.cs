/*
 * Turns a TreeViewItem into a left margin of Length times its nesting depth, so nested items
 * indent by steps. Depth is found by walking up the visual tree: the walk skips elements that are
 * neither TreeViewItem nor TreeView, and it counts TreeViewItem ancestors until it reaches the
 * TreeView.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Globalization;

namespace DarkBlendTheme
{
    public class LeftMarginMultiplierConverter : IValueConverter
    {
        public double Length { get; set; }
        public object Convert(object value,Type targetType,object parameter,CultureInfo culture)
        {
            var item = value as TreeViewItem;
            if (item == null)
                return new Thickness(0);
            // With Length 19, an item two levels below a top-level item has depth 2 and gets a
            // left margin of 38.
            return new Thickness(Length * item.GetDepth(),0,0,0);
        }
        public object ConvertBack(object value,Type targetType,object parameter,CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public static class TreeViewItemExtensions
    {
        /// <summary>
        /// Recurses once per ancestor item; a top-level item's parent search stops at the TreeView
        /// and gives 0.
        /// </summary>
        public static int GetDepth(this TreeViewItem item)
        {
            TreeViewItem parent;
            if ((parent = GetParent(item)) != null)
            {
                return GetDepth(parent) + 1;
            }
            return 0;
        }

        private static TreeViewItem GetParent(TreeViewItem item)
        {
            var parent = VisualTreeHelper.GetParent(item);

            while (!(parent is TreeViewItem || parent is TreeView))
            {
                if (parent == null) return null;
                parent = VisualTreeHelper.GetParent(parent);
            }

            // Reaching the TreeView, or running out of parents, gives null here, and that ends the
            // depth count.
            return parent as TreeViewItem;
        }
    }
}
