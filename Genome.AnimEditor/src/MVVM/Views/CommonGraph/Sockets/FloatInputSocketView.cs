/*
 * Links the AcceptTextBox found as PART_Editor to a FloatInputSocketViewModel. A completed edit is
 * committed with CommitChanges; a cancelled one triggers SyncToModel and commits nothing.
 */
using System.Windows;
using GraphLibrary.MVVM.Controls;
using GraphLibrary.MVVM.Views.Sockets;
using Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets;

namespace Genome.AnimEditor.MVVM.Views.CommonGraph.Sockets
{
#region FloatInputSocketView

public class FloatInputSocketView : SocketView
{
    static FloatInputSocketView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(FloatInputSocketView), new FrameworkPropertyMetadata(typeof(FloatInputSocketView)));
    }

    private AcceptTextBox Editor { get; set; }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Unsubscribing from the previous editor first keeps repeated template application from
        // stacking handlers on controls that are no longer shown.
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
        (DataContext as FloatInputSocketViewModel)?.CommitChanges();
    }

    /// <summary>
    /// The as-cast makes both handlers no-ops for a null or non-float data context.
    /// </summary>
    private void EditorOnEditingCancelled(object sender, System.EventArgs eventArgs)
    {
        (DataContext as FloatInputSocketViewModel)?.SyncToModel();
    }
}

#endregion // FloatInputSocketView
} // namespace Genome.AnimEditor.MVVM.Views.CommonGraph.Sockets
