/*
 * User control exposing a GraphView child, looked up on first access and then reused.
 */
using BelraLor;
using GraphLibrary.MVVM.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace GraphLibrary.MVVM.Views;

public partial class CompoundGraphView :    UserControl
{
    private GraphView? graphView;

    /// <summary>
    /// A null lookup result isn't stored, so the lookup runs again on the next access.
    /// </summary>
    public GraphView GraphView =>
        graphView ??= DependencyObjectExtension.GetChildOfType<GraphView>(this)!;

    public CompoundGraphView()
    {
        InitializeComponent();
    }
}
