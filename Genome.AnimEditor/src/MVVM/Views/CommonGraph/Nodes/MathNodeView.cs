/*
 * A graph item view that adds a BackgroundText string dependency property for its template to
 * show. It also points its default style key at its own type, so the style keyed to MathNodeView
 * is applied rather than the base GraphItemView style.
 */
using System.Windows;
using GraphLibrary.MVVM.Views.GraphItems;

namespace Genome.AnimEditor.MVVM.Views.CommonGraph.Nodes
{
#region MathNodeView

public class MathNodeView : GraphItemView
{
    public static readonly DependencyProperty BackgroundTextProperty;

    static MathNodeView()
    {
        // The default is string.Empty, so an unset BackgroundText reads as empty rather than null.
        BackgroundTextProperty      = DependencyProperty.Register(nameof(BackgroundText), typeof(string), typeof(MathNodeView), new PropertyMetadata(string.Empty));

        DefaultStyleKeyProperty.OverrideMetadata(typeof(MathNodeView), new FrameworkPropertyMetadata(typeof(MathNodeView)));
    }

    public string BackgroundText
    {
        get => (string)GetValue(BackgroundTextProperty);
        set => SetValue(BackgroundTextProperty, value);
    }
}

#endregion // MathNodeView
} // namespace Genome.AnimEditor.MVVM.Views.CommonGraph.Nodes
