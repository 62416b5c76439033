/*
 * Socket view whose template hosts a FilteredComboBox for choosing an animation sequence. A
 * committed choice calls CommitChanges on the AnimationSequenceInputSocketViewModel data context.
 * While the drop-down is open, tooltips are switched off on the children of the enclosing
 * GraphItemView and switched back on when it closes. Wheel turns over the closed combo are marked
 * handled.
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
#region AnimationSequenceInputSocketView

public class AnimationSequenceInputSocketView : SocketView
{
    static AnimationSequenceInputSocketView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(AnimationSequenceInputSocketView), new FrameworkPropertyMetadata(typeof(AnimationSequenceInputSocketView)));
    }

    private FilteredComboBox Selector { get; set; }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        
        // A template can be applied more than once, so the handlers are taken off the previous
        // part first; otherwise the old control would keep calling into this view.
        if (Selector != null)
        {
            Selector.PreviewMouseWheel      -= SelectorOnPreviewMouseWheel;
            Selector.SelectedItemCommited   -= SelectedItemOnCommited;
            Selector.DropDownOpened         -= SelectorOnDropDownOpened;
            Selector.DropDownClosed         -= SelectorOnDropDownClosed;
        }

        // A missing or differently typed PART_Selector leaves Selector null, and the view then
        // runs with none of these handlers.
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
    /// Sets ToolTipService.IsEnabled on every non-null child from GetChildren of the nearest
    /// GraphItemView ancestor; with no such ancestor nothing changes.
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
        // The wheel is only swallowed while the list is closed; with the drop-down open it still
        // scrolls the items.
        if (Selector.IsDropDownOpen == false)
        {
            e.Handled = true;
        }
    }

    /// <summary>
    /// Commits only through the as-cast, so a null or foreign data context makes this a no-op.
    /// </summary>
    private void SelectedItemOnCommited(object sender, System.EventArgs eventArgs)
    {
        (DataContext as AnimationSequenceInputSocketViewModel)?.CommitChanges();
    }
}

#endregion // AnimationSequenceInputSocketView
} // namespace Genome.AnimEditor.MVVM.Views.CommonGraph.Sockets
