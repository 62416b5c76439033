/*
 * Socket view that shows a FilteredComboBox for picking a reference by short name. A committed
 * selection calls CommitChanges on the ShortNameReferenceInputSocketViewModel. Opening the
 * drop-down disables tooltips on the enclosing GraphItemView's children, and closing it re-enables
 * them. Mouse-wheel input over the closed combo is consumed in the preview phase.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GraphLibrary.MVVM.ViewModels.Sockets;
using GraphLibrary.MVVM.Views.GraphItems;
using GraphLibrary.MVVM.Views.Sockets;
using Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets;
using BelraLor;
using BelraLor.Controls;

namespace Genome.AnimEditor.MVVM.Views.CommonGraph.Sockets
{
#region ShortNameReferenceInputSocketView

public class ShortNameReferenceInputSocketView : SocketView
{
    static ShortNameReferenceInputSocketView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ShortNameReferenceInputSocketView), new FrameworkPropertyMetadata(typeof(ShortNameReferenceInputSocketView)));
    }

    private FilteredComboBox Selector { get; set; }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Because OnApplyTemplate may run again with a new template, the four handlers come off
        // the old Selector before the new part is looked up.
        if (Selector != null)
        {
            Selector.PreviewMouseWheel      -= SelectorOnPreviewMouseWheel;
            Selector.SelectedItemCommited   -= SelectedItemOnCommited;
            Selector.DropDownOpened         -= SelectorOnDropDownOpened;
            Selector.DropDownClosed         -= SelectorOnDropDownClosed;
        }

        // If PART_Selector is absent or not a FilteredComboBox, Selector stays null and no events
        // are wired.
        Selector = GetTemplateChild("PART_Selector") as FilteredComboBox;

        if (Selector != null)
        {
            Selector.PreviewMouseWheel      += SelectorOnPreviewMouseWheel;
            Selector.SelectedItemCommited   += SelectedItemOnCommited;
            Selector.DropDownOpened         += SelectorOnDropDownOpened;
            Selector.DropDownClosed         += SelectorOnDropDownClosed;
        }
    }

    private void SelectorOnDropDownClosed(object sender, System.EventArgs eventArgs)
    {
        ChangeEnableParentTooltips(true);
    }

    private void SelectorOnDropDownOpened(object sender, System.EventArgs eventArgs)
    {
        ChangeEnableParentTooltips(false);
    }

    /// <summary>
    /// Walks the children returned by GetChildren of the closest GraphItemView ancestor and sets
    /// ToolTipService.IsEnabled on each non-null one; nothing happens without such an ancestor.
    /// </summary>
    private void ChangeEnableParentTooltips(bool enable)
    {
        var parent = this.GetParentOfType<GraphItemView>();
        if (parent != null)
        {
            foreach (var child in parent.GetChildren())
            {
                if (child != null)
                    ToolTipService.SetIsEnabled(child, enable);
            }
        }
    }

    private void SelectorOnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        // Handled is set only while the list is closed, so an open list keeps its own wheel
        // scrolling.
        if (Selector.IsDropDownOpen == false)
        {
            e.Handled = true;
        }
    }

    /// <summary>
    /// A null or other data context turns the commit into a no-op.
    /// </summary>
    private void SelectedItemOnCommited(object sender, System.EventArgs eventArgs)
    {
        (DataContext as ShortNameReferenceInputSocketViewModel)?.CommitChanges();
    }
}

#endregion // ShortNameReferenceInputSocketView
} // namespace Genome.AnimEditor.MVVM.Views.CommonGraph.Sockets
