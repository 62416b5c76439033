/*
 * Wires a TripletAcceptControl, the three-field editor in the template, to a
 * Rotator3InputSocketViewModel. Completing the edit commits through CommitChanges; cancelling
 * calls SyncToModel and commits nothing.
 */
using System.Windows;
using Genome.AnimEditor.MVVM.Controls;
using GraphLibrary.MVVM.Views.Sockets;
using Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets;

namespace Genome.AnimEditor.MVVM.Views.CommonGraph.Sockets
{
#region Rotator3InputSocketView

public class Rotator3InputSocketView : SocketView
{
    static Rotator3InputSocketView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Rotator3InputSocketView), new FrameworkPropertyMetadata(typeof(Rotator3InputSocketView)));
    }

    private TripletAcceptControl Editor { get; set; }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Detaching from the previous TripletAcceptControl first means a re-applied template never
        // leaves the old control raising events into this view.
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
        (DataContext as Rotator3InputSocketViewModel)?.CommitChanges();
    }

    /// <summary>
    /// With a null or mismatched data context the as-cast yields null and neither handler does
    /// anything.
    /// </summary>
    private void EditorOnEditingCancelled(object sender, System.EventArgs eventArgs)
    {
        (DataContext as Rotator3InputSocketViewModel)?.SyncToModel();
    }
}

#endregion // Rotator3InputSocketView
} // namespace Genome.AnimEditor.MVVM.Views.CommonGraph.Sockets
