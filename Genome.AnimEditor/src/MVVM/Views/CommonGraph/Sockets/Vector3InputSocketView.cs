/*
 * Connects the template's TripletAcceptControl to a Vector3InputSocketViewModel. Completing all
 * three fields calls CommitChanges, while cancelling calls SyncToModel and commits nothing.
 */
using System.Windows;
using Genome.AnimEditor.MVVM.Controls;
using GraphLibrary.MVVM.Views.Sockets;
using Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets;

namespace Genome.AnimEditor.MVVM.Views.CommonGraph.Sockets
{
#region Vector3InputSocketView

public class Vector3InputSocketView : SocketView
{
    static Vector3InputSocketView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Vector3InputSocketView), new FrameworkPropertyMetadata(typeof(Vector3InputSocketView)));
    }

    private TripletAcceptControl Editor { get; set; }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // The earlier control's handlers are removed first, so a second template application
        // leaves no old editor wired to this view.
        if (Editor != null)
        {
            Editor.EditingCancelled -= EditorOnEditingCancelled;
            Editor.EditingCompleted -= EditorOnEditingCompleted;
        }

        Editor = GetTemplateChild("PART_Editor") as TripletAcceptControl;

        if (Editor != null)
        {
            Editor.EditingCompleted += EditorOnEditingCompleted;
            Editor.EditingCancelled += EditorOnEditingCancelled;
        }
    }

    private void EditorOnEditingCompleted(object sender, System.EventArgs eventArgs)
    {
        (DataContext as Vector3InputSocketViewModel)?.CommitChanges();
    }

    /// <summary>
    /// The as-cast keeps both handlers inert when the data context is null or of another type.
    /// </summary>
    private void EditorOnEditingCancelled(object sender, System.EventArgs eventArgs)
    {
        (DataContext as Vector3InputSocketViewModel)?.SyncToModel();
    }
}

#endregion // Vector3InputSocketView
} // namespace Genome.AnimEditor.MVVM.Views.CommonGraph.Sockets
