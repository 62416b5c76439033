/*
 * Hooks the template's AcceptTextBox up to an IntegerInputSocketViewModel. Finishing an edit calls
 * CommitChanges, and cancelling calls SyncToModel, so only completed edits are committed.
 */
using System.Windows;
using GraphLibrary.MVVM.Controls;
using GraphLibrary.MVVM.Views.Sockets;
using Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets;

namespace Genome.AnimEditor.MVVM.Views.CommonGraph.Sockets
{
#region IntegerInputSocketView

public class IntegerInputSocketView : SocketView
{
    static IntegerInputSocketView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(IntegerInputSocketView), new FrameworkPropertyMetadata(typeof(IntegerInputSocketView)));
    }

    private AcceptTextBox Editor { get; set; }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // The old editor's handlers are detached before the new PART_Editor is fetched, which
        // prevents duplicate or stale event subscriptions.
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
        (DataContext as IntegerInputSocketViewModel)?.CommitChanges();
    }

    /// <summary>
    /// Ignored when the data context is null or not an IntegerInputSocketViewModel.
    /// </summary>
    private void EditorOnEditingCancelled(object sender, System.EventArgs eventArgs)
    {
        (DataContext as IntegerInputSocketViewModel)?.SyncToModel();
    }
}

#endregion // IntegerInputSocketView

} // namespace Genome.AnimEditor.MVVM.Views.CommonGraph.Sockets
