/*
 * Lets the user drag the selected items of a tree view and drop them on a TreeListViewItem, which
 * handles the move through its DragDropCommand. A left press on an item records DragStart. A mouse
 * move with the left button held then starts the drag once the pointer has travelled DragSlack
 * from that point and SelectedItems is non-empty. The payload is the SelectedItems list, stored
 * under typeof(IList). On enter and on drop, the target item's command is asked, through
 * CanExecute, whether it accepts that list, and it is run on drop.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using VCPlugin.Panel.Presentation.Controls;
namespace VCPlugin.Panel.Presentation.Behaviors
{
#region Class
public sealed class TreeListViewDragDropBehavior : Behavior<TreeView>
{
#region Attributes
/// <summary>
/// Bindable list of the items being dragged, used as the drag payload.
/// </summary>
public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems", typeof(IList), typeof(TreeListViewDragDropBehavior));
/// <summary>
/// The point (-1,-1) marks that no drag is armed; any negative coordinate disables dragging.
/// </summary>
Point DragStart;
/// <summary>
/// Distance, in the same units as GetPosition, that the pointer must move from DragStart before a
/// drag begins.
/// </summary>
public double DragSlack {get; set;}
#endregion
#region Properties
public IList SelectedItems
{
   get { return (IList) GetValue(SelectedItemsProperty);  }
   set { SetValue(SelectedItemsProperty, value); }
}

#endregion
#region Constructor
public TreeListViewDragDropBehavior()
{
  DragStart = new Point(-1, -1);
  DragSlack = 15;
}

#endregion
#region Methods override
protected override void OnAttached()
{
  base.OnAttached();
  // Passing true also delivers events that the tree or its items already marked handled, such as
  // mouse down consumed by selection.
  AssociatedObject.AddHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(OnTreeViewItemMouseDown), true);
  AssociatedObject.AddHandler(UIElement.MouseMoveEvent, new MouseEventHandler(OnTreeViewItemMouseMove), true);
  AssociatedObject.AddHandler(UIElement.DragEnterEvent, new DragEventHandler(OnTreeViewItemDragEnter), true);
  AssociatedObject.AddHandler(UIElement.DropEvent, new DragEventHandler(OnTreeViewItemDragDrop), true);
  AssociatedObject.AddHandler(TreeViewItem.ContextMenuOpeningEvent, new ContextMenuEventHandler(OnContextMenuOpening), true);
}

protected override void OnDetaching()
{
  base.OnDetaching();
  AssociatedObject.RemoveHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(OnTreeViewItemMouseDown));
  AssociatedObject.RemoveHandler(UIElement.MouseMoveEvent, new MouseEventHandler(OnTreeViewItemMouseMove));
  AssociatedObject.RemoveHandler(UIElement.DragEnterEvent, new DragEventHandler(OnTreeViewItemDragEnter));
  AssociatedObject.RemoveHandler(UIElement.DropEvent, new DragEventHandler(OnTreeViewItemDragDrop));
  AssociatedObject.RemoveHandler(TreeViewItem.ContextMenuOpeningEvent, new ContextMenuEventHandler(OnContextMenuOpening));
}

#endregion
#region Events
private void OnTreeViewItemMouseDown(object sender, MouseButtonEventArgs e)
{
  if(e.ChangedButton != MouseButton.Left)
  {
    return;
  }
  // Presses that do not fall inside an item leave DragStart unchanged.
  if(TreeListViewMultiSelectBehavior.FindParentTreeViewItem(e.OriginalSource) == null)
  {
    return;
  }
  DragStart = e.GetPosition(sender as IInputElement);;
}

private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
{
  // Resets to the sentinel, so a later move with the left button held cannot start a drag from the
  // point recorded before the menu opened.
  DragStart = new Point(-1, -1);
}

private void OnTreeViewItemMouseMove(object sender, MouseEventArgs e)
{
  Point currentPosition;
  // A null SelectedItems counts as -1, so there must be at least one item to drag.
  if(e.LeftButton != MouseButtonState.Pressed || (SelectedItems?.Count ?? -1) <= 0)
  {
    return;
  }
  if(TreeListViewMultiSelectBehavior.FindParentTreeViewItem(e.OriginalSource) == null)
  {
    return;
  }
  if(DragStart.X < 0 || DragStart.Y < 0)
  {
    return;
  }
  currentPosition = e.GetPosition(sender as IInputElement);
  // Euclidean distance; for example, start (10,10) and current (19,22) give sqrt(81+144)=15, which
  // is not below 15, so the drag starts.
  if(Math.Sqrt(Math.Pow(currentPosition.X - DragStart.X, 2) + Math.Pow(currentPosition.Y - DragStart.Y, 2)) < DragSlack)
  {
    return;
  }
  // DoDragDrop does not return until the drop ends; the IList key must match what DragEnter and
  // Drop read back.
  DragDrop.DoDragDrop(sender as DependencyObject, new DataObject(typeof(IList), SelectedItems), DragDropEffects.Move);
}

private void OnTreeViewItemDragEnter(object sender, DragEventArgs e)
{
  // Items that are not TreeListViewItem, or have no command, leave e.Effects as the framework set
  // it.
  var treeItem = TreeListViewMultiSelectBehavior.FindParentTreeViewItem(e.OriginalSource) as TreeListViewItem;
  if(treeItem != null && treeItem.DragDropCommand != null)
  {
    var dragSources = e.Data.GetData(typeof(IList)) as IList;
    if(dragSources != null)
    {
      // CanExecute alone decides whether the cursor shows Move or None over this item.
      if(treeItem.DragDropCommand.CanExecute(dragSources))
      {
        e.Effects = DragDropEffects.Move;
      }
      else
      {
        e.Effects = DragDropEffects.None;
      }
    }
  }
}

private void OnTreeViewItemQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
{
  TreeListViewMultiSelectBehavior.FindParentTreeViewItem(e.OriginalSource);
}

private void OnTreeViewItemGiveFeedback(object sender, GiveFeedbackEventArgs e)
{
  TreeListViewMultiSelectBehavior.FindParentTreeViewItem(e.OriginalSource);
}

private void OnTreeViewItemDragOver(object sender, DragEventArgs e)
{
  TreeListViewMultiSelectBehavior.FindParentTreeViewItem(e.OriginalSource);
}

private void OnTreeViewItemDragLeave(object sender, DragEventArgs e)
{
  TreeListViewMultiSelectBehavior.FindParentTreeViewItem(e.OriginalSource);
}

private void OnTreeViewItemDragDrop(object sender, DragEventArgs e)
{
  var treeItem = TreeListViewMultiSelectBehavior.FindParentTreeViewItem(e.OriginalSource) as TreeListViewItem;
  if(treeItem != null && treeItem.DragDropCommand != null)
  {
    var dragSources = e.Data.GetData(typeof(IList)) as IList;
    if(dragSources != null)
    {
      // Checked again at drop, so Execute only runs for a list the command accepts.
      if(treeItem.DragDropCommand.CanExecute(dragSources))
      {
        treeItem.DragDropCommand.Execute(dragSources);
      }
    }
  }
}

#endregion
}
#endregion
}
