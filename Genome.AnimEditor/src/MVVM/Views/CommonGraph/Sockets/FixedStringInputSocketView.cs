/*
 * Connects the template's AcceptTextBox to a FixedStringInputSocketViewModel data context.
 * Completing an edit calls CommitChanges; cancelling calls SyncToModel instead, so a cancelled
 * edit is never committed.
 */
using System.Windows;
using GraphLibrary.MVVM.Controls;
using GraphLibrary.MVVM.Views.Sockets;
using Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets;

namespace Genome.AnimEditor.MVVM.Views.CommonGraph.Sockets
{
#region FixedStringInputSocketView

public class FixedStringInputSocketView : SocketView
{
    static FixedStringInputSocketView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(FixedStringInputSocketView), new FrameworkPropertyMetadata(typeof(FixedStringInputSocketView)));
    }

    private AcceptTextBox Editor { get; set; }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Handlers are removed from the earlier editor before PART_Editor is looked up again, so a
        // re-applied template leaves no stale subscriptions.
        if (Editor != null)
        {
            Editor.EditingCancelled -= EditorOnEditingCancelled;
            Editor.EditingCompleted -= EditorOnEditingCompleted;
        }

        Editor = GetTemplateChild("PART_Editor") as AcceptTextBox;

        if (Editor != null)
        {
            Editor.EditingCompleted += EditorOnEditingCompleted;
            Editor.EditingCancelled += EditorOnEditingCancelled;
        }
    }

    private void EditorOnEditingCompleted(object sender, System.EventArgs eventArgs)
    {
        (DataContext as FixedStringInputSocketViewModel)?.CommitChanges();
    }

    /// <summary>
    /// Like the completion handler, this does nothing when the data context is not a
    /// FixedStringInputSocketViewModel.
    /// </summary>
    private void EditorOnEditingCancelled(object sender, System.EventArgs eventArgs)
    {
        (DataContext as FixedStringInputSocketViewModel)?.SyncToModel();
    }
}

#endregion // FixedStringInputSocketView
} // namespace Genome.AnimEditor.MVVM.Views.CommonGraph.Sockets
