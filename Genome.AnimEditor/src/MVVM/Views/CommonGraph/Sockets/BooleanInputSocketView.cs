/*
 * Socket view whose template CheckBox commits the BooleanInputSocketViewModel on every click.
 * OnApplyTemplate moves the Click handler from the old PART_Editor to the new one.
 */
using System.Windows;
using System.Windows.Controls;
using GraphLibrary.MVVM.Views.Sockets;
using Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets;

namespace Genome.AnimEditor.MVVM.Views.CommonGraph.Sockets
{
#region BooleanInputSocketView

public class BooleanInputSocketView : SocketView
{
    static BooleanInputSocketView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(BooleanInputSocketView), new FrameworkPropertyMetadata(typeof(BooleanInputSocketView)));
    }

    private CheckBox Editor { get; set; }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        
        if (Editor != null)
        {
            Editor.Click -= EditorOnClick;
        }

        Editor = GetTemplateChild("PART_Editor") as CheckBox;

        if (Editor != null)
        {
            Editor.Click += EditorOnClick;
        }
    }

    /// <summary>
    /// A direct cast: a null data context throws NullReferenceException here, and another type
    /// throws InvalidCastException.
    /// </summary>
    private void EditorOnClick(object sender, RoutedEventArgs routedEventArgs)
    {
        ((BooleanInputSocketViewModel)DataContext).CommitChanges();
    }
}

#endregion // BooleanInputSocketView
} // namespace Genome.AnimEditor.MVVM.Views.CommonGraph.Sockets
