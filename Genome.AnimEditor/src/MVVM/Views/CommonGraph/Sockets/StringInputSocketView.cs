/*
 * Binds the template's AcceptTextBox to a StringInputSocketViewModel. A completed edit goes
 * through CommitChanges, and a cancelled one calls SyncToModel, so only completed text is
 * committed.
 */
using System.Windows;
using GraphLibrary.MVVM.Controls;
using GraphLibrary.MVVM.Views.Sockets;
using Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets;

namespace Genome.AnimEditor.MVVM.Views.CommonGraph.Sockets
{
#region StringInputSocketView

public class StringInputSocketView : SocketView
{
    static StringInputSocketView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(StringInputSocketView), new FrameworkPropertyMetadata(typeof(StringInputSocketView)));
    }

    private AcceptTextBox Editor { get; set; }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Removing the earlier editor's handlers before fetching PART_Editor again avoids double
        // subscriptions when the template is re-applied.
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
        (DataContext as StringInputSocketViewModel)?.CommitChanges();
    }

    /// <summary>
    /// Does nothing when the data context is not a StringInputSocketViewModel.
    /// </summary>
    private void EditorOnEditingCancelled(object sender, System.EventArgs eventArgs)
    {
        (DataContext as StringInputSocketViewModel)?.SyncToModel();
    }
}

#endregion // StringInputSocketView
} // namespace Genome.AnimEditor.MVVM.Views.CommonGraph.Sockets
