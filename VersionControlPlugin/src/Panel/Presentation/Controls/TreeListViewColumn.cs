/*
 * Extends a grid view column with a MinWidth dependency property and makes Width respect it
 * through coercion. The static constructor re-registers Width metadata for this column type,
 * keeping the base default value and change callback but adding CoerceWidth, which reads MinWidth
 * whenever a Width value is coerced.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace VCPlugin.Panel.Presentation.Controls
{
    public class TreeListViewColumn: GridViewColumn
    {
        /// <summary>
        /// Defaults to NaN, which CoerceWidth treats as having no minimum.
        /// </summary>
        public static DependencyProperty MinWidthProperty =
            DependencyProperty.Register("MinWidth", typeof(double), typeof(TreeListViewColumn), new PropertyMetadata(double.NaN));

        static TreeListViewColumn()
        {
            // Code to handle MinWidth needs to be called before changing Width.
            var originalMetadata = WidthProperty.GetMetadata(typeof(GridViewColumn));
            WidthProperty.OverrideMetadata(typeof(TreeListViewColumn),
                                           new PropertyMetadata(originalMetadata.DefaultValue, originalMetadata.PropertyChangedCallback, CoerceWidth));
        }

        private static object CoerceWidth(DependencyObject sender, object defaultValue)
        {
            var column = sender as TreeListViewColumn;
            if (column == null)
            {
                return defaultValue;
            }

            var newWidth = defaultValue as double?;

            if (newWidth.HasValue && column.MinWidth is var minWidth)
            {
                // Example: with MinWidth 50, a requested Width of 30 becomes 50 and 80 stays 80;
                // NaN or infinite minimums pass the width through unchanged.
                if (double.IsInfinity(minWidth) == false && double.IsNaN(minWidth) == false)
                {
                    return Math.Max(minWidth, newWidth.Value);
                }
            }

            return defaultValue;
        }

        public double MinWidth
        {
            get => (double) GetValue(MinWidthProperty);
            set => SetValue(MinWidthProperty, value);
        }
    }
}
