/*
 * Context menu for column headers that remembers which header cell it was opened on, so its items
 * can bind to CurrentHeaderCell and act on that column. ColumnHeaderRow sets this property each
 * time the menu opens.
 */
using System.Windows;
using System.Windows.Controls;
using StatsControls = Stats.StatsEditor.MVVM.Controls;

namespace Stats.StatsEditor.MVVM.Controls
{
    public class ColumnHeaderContextMenu : ContextMenu
    {
        public static readonly DependencyProperty CurrentHeaderCellProperty =
            DependencyProperty.Register("CurrentHeaderCell", typeof(ColumnHeaderCell), typeof(ColumnHeaderContextMenu),
                new PropertyMetadata(null));

        public ColumnHeaderCell CurrentHeaderCell
        {
            get
            {
                return (ColumnHeaderCell)GetValue(CurrentHeaderCellProperty);
            }
            set
            {
                SetValue(CurrentHeaderCellProperty, value);
            }
        }
    }
}
