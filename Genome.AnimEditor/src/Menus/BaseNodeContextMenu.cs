/*
 * Abstract popup that lists node actions for the current graph selection of an
 * AnimationBlueprintDocument. The constructor checks its arguments and computes the permitted
 * actions once as NodeActions flags. Initialize then builds a styled VerticalCategoryList, fills
 * it through the virtual PopulateItems and sizes the form to the list content. A click is matched
 * by item text against the label constants, the action runs through the document or its command
 * stack, and the menu closes. Subclasses can override PopulateItems and CategoryListOnClick to add
 * entries.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Genome.AnimEditor.Commands;
using Genome.AnimEditor.Documents;
using Genome.DataModel.StateMachine.States;
using GraphLibrary.Commands;
using BelraLor.Graph;
using UiLibrary.Commands;
using UiLibrary.Controls;
using UiLibrary.Styles;
using Action = System.Action;

namespace Genome.AnimEditor.Menus;

public abstract class BaseNodeContextMenu : BaseContextMenu
{
    /// <summary>
    /// These labels are both the shown text and the keys that CategoryListOnClick matches, so
    /// renaming one changes both together.
    /// </summary>
    private const string deleteNodeText = "Delete";
    private const string copyNodeText = "Copy";
    private const string cutNodeText = "Cut";
    private const string deleteConnectionsNodeText = "Delete All Connections";
    private const string createCommentText = "Create Comment";

    /// <summary>
    /// One bit per menu entry: DeterminePermittedNodeActions ORs in the allowed ones, and
    /// PopulateItems enables entries with HasFlag.
    /// </summary>
    [Flags]
    private enum NodeActions
    {
        None = 0,
        Copy = 1 << 0,
        Cut = 1 << 1,
        Delete = 1 << 2,
        DeleteConnections = 1 << 3,
        CreateComment = 1 << 4
    }

    protected readonly AnimationBlueprintDocument document;
    /// <summary>
    /// Set once in the constructor; selection changes made after the menu opens do not update it.
    /// </summary>
    private NodeActions activeNodeActions = NodeActions.None;
    protected VerticalCategoryList categoryList;

    protected BaseNodeContextMenu(AnimationBlueprintDocument document, GraphItem graphItem)
    {
        this.document = document ?? throw new ArgumentNullException(nameof(document));
        GraphItem = graphItem ?? throw new ArgumentNullException(nameof(graphItem));

        // Must come before Initialize, whose PopulateItems reads the flags. Initialize runs inside
        // this base constructor, so PopulateItems overrides execute before any derived constructor
        // body.
        DeterminePermittedNodeActions();

        Initialize();
    }

    /// <summary>
    /// Every action is off on a read-only graph or an empty selection. Delete also counts RuleState
    /// items even when they report CanBeDeleted false, and Cut needs both the copy and the delete
    /// test. Example: one selected item with CanBeCreated true and CanBeDeleted false, not a
    /// RuleState, gives Copy only.
    /// </summary>
    private void DeterminePermittedNodeActions()
    {
        var graph = document.CurrentGraph;
        var graphSelection = graph.Selection;

        var anyGraphItemsSelectedAndTheyAreCreatable = !graph.IsReadOnly && graphSelection.Items.Any(x => x.CanBeCreated);
        var selectedGraphItemsCanBeDeleted = !graph.IsReadOnly && graphSelection.Items.Any(x => x.CanBeDeleted || x is RuleState);
        if(anyGraphItemsSelectedAndTheyAreCreatable)
        {
            activeNodeActions |= NodeActions.Copy;
        }

        if(selectedGraphItemsCanBeDeleted)
        {
            activeNodeActions |= NodeActions.Delete;
        }

        if(anyGraphItemsSelectedAndTheyAreCreatable && selectedGraphItemsCanBeDeleted)
        {
            activeNodeActions |= NodeActions.Cut;
        }

        // A connection counts when the owner of either end is selected. && binds tighter than ||,
        // so each null check guards only its own side.
        var anySelectedConnections = !graph.IsReadOnly && graph.Connections.Connections.Where(
                                                                                             con => con.Begin !=
                                                                                                 null &&
                                                                                                    graphSelection.Items
                                                                                                                  .Contains(con.Begin.Owner) ||
                                                                                                    con.End != null &&
                                                                                                    graphSelection.Items
                                                                                                                  .Contains(con.End.Owner))
                                                              .ToList().Any();
        if(anySelectedConnections)
        {
            activeNodeActions |= NodeActions.DeleteConnections;
        }

        if(!graph.IsReadOnly)
        {
            // Comments are only offered when at least one selected item can be moved, matching the
            // items CreateComment passes on.
            if(graphSelection.Items.Any(item => item.CanBeMoved))
                activeNodeActions |= NodeActions.CreateComment;
        }
    }

    protected GraphItem GraphItem { get; }

    /// <summary>
    /// Rebuilds the list from scratch: a Node Actions header, then the five actions as its children
    /// in this order, each enabled from the flags. Disabled actions stay in the list.
    /// </summary>
    protected virtual void PopulateItems()
    {
        categoryList.Items.Clear();
        var nodeActionsItem = new VerticalCategoryListItem(null, "Node Actions", categoryList, true,
                                                           enabled: true);
        categoryList.Items.Add(nodeActionsItem);
        var deleteNodeItem = CreateCategoryListItem(deleteNodeText, nodeActionsItem, activeNodeActions.HasFlag(NodeActions.Delete));
        var copyNodeItem = CreateCategoryListItem(copyNodeText, nodeActionsItem, activeNodeActions.HasFlag(NodeActions.Copy));
        var cutNodeItem = CreateCategoryListItem(cutNodeText, nodeActionsItem, activeNodeActions.HasFlag(NodeActions.Cut));
        var deleteConnectionsItem = CreateCategoryListItem(deleteConnectionsNodeText, nodeActionsItem, activeNodeActions.HasFlag(NodeActions.DeleteConnections));
        var createCommentItem = CreateCategoryListItem(createCommentText, nodeActionsItem, activeNodeActions.HasFlag(NodeActions.CreateComment));

        categoryList.Items.Add(deleteNodeItem);
        categoryList.Items.Add(copyNodeItem);
        categoryList.Items.Add(cutNodeItem);
        categoryList.Items.Add(deleteConnectionsItem);
        categoryList.Items.Add(createCommentItem);

        categoryList.UpdateLayout();
        categoryList.Invalidate();
    }

    /// <summary>
    /// Dispatches on the clicked item's text. Any click, matched or not, closes the menu
    /// afterwards, including in overrides that call this base method.
    /// </summary>
    protected virtual void CategoryListOnClick(object sender, VerticalCategoryList.ItemClickedEventArgs eventArgs)
    {
        if(eventArgs.ClickedItem.Text == deleteNodeText)
        {
            DeleteSelectedItems();
        }
        else if(eventArgs.ClickedItem.Text == copyNodeText)
        {
            document.Copy();
        }
        else if(eventArgs.ClickedItem.Text == cutNodeText)
        {
            document.Cut();
        }
        else if(eventArgs.ClickedItem.Text == deleteConnectionsNodeText)
        {
            DeleteConnections();
        }
        else if(eventArgs.ClickedItem.Text == createCommentText)
        {
            CreateComment();
        }

        Close();
    }

    /// <summary>
    /// Wraps only the movable selected items into one CreateCommentCommand, run through the
    /// document's command stack.
    /// </summary>
    private void CreateComment()
    {
        document.Commands.Do(CreateCommentCommand.Create(document.CurrentGraph,
                                                         document.CurrentGraph.Selection.Items.Where(
                                                                                                     item => item.CanBeMoved)
                                                                 .ToList()));
    }

    /// <summary>
    /// Uses the same endpoint test as DeterminePermittedNodeActions, evaluated again at click time,
    /// and runs one DeleteConnectionCommand per match inside a single Command labelled with the
    /// menu text.
    /// </summary>
    private void DeleteConnections()
    {
        var graphSelection = document.CurrentGraph.Selection;
        var deleteConnectionCommands = document.CurrentGraph.Connections.Connections.Where(
                                                                                            con => con.Begin !=
                                                                                                        null &&
                                                                                                   graphSelection.Items.Contains(con.Begin.Owner) ||
                                                                                                   con.End !=
                                                                                                        null &&
                                                                                                   graphSelection.Items.Contains(con.End.Owner))
                                                         .ToList()
                                                         .Select(con => new DeleteConnectionCommand(document.CurrentGraph, con))
                                                         .Cast<Command>().ToArray();

        document.Commands.Do(new Command(deleteConnectionsNodeText, true, deleteConnectionCommands));
    }

    /// <summary>
    /// Makes a child entry of parentItem in categoryList. categoryList must already exist, so call
    /// this only from PopulateItems or later.
    /// </summary>
    protected VerticalCategoryListItem CreateCategoryListItem(string text, VerticalCategoryListItem parentItem,
                                                              bool enabled = true)
    {
        return new VerticalCategoryListItem(null, text, categoryList, enabled: enabled, parent: parentItem);
    }

    /// <summary>
    /// SuspendLayout and ResumeLayout bracket the setup. PopulateItems runs before sizing so the
    /// content size is known: with ContentWidth 120 and ContentHeight 200, the client area becomes
    /// 160 by 201.
    /// </summary>
    private void Initialize()
    {
        SuspendLayout();
        FormBorderStyle = FormBorderStyle.None;
        StartPosition = FormStartPosition.Manual;
        ShowInTaskbar = false;

        DoubleBuffered = true;
        BackColor = StyleManager.CurrentStyle.SubWindowBackColor;

        AutoScaleMode = AutoScaleMode.None;
        Font = new Font("Segoe UI", 8.0f);
        Name = "NodeContextForm";

        categoryList = new VerticalCategoryList
        {
            BackColor = StyleManager.CurrentStyle.SubWindowListBackColor,
            ForeColor = StyleManager.CurrentStyle.TextForeColor,
            HighlightedForeColor = StyleManager.CurrentStyle.SelectedTextForeColor,
            DisabledColor = StyleManager.CurrentStyle.DisabledTextForeColor,
            Dock = DockStyle.Fill,
            Location = new Point(0, 0),
            Margin = new Padding(0, 0, 0, 0),
            Name = "NodeList",
            ScrollOffset = 0,
            TabIndex = 0,
            Text = "Node Actions"
        };

        categoryList.ItemClicked += CategoryListOnClick;

        PopulateItems();

        Controls.Add(categoryList);
        ClientSize = new Size(categoryList.ContentWidth + 40, categoryList.ContentHeight + 1);
        ResumeLayout();

        SetStyle(ControlStyles.AllPaintingInWmPaint, true);
    }

    /// <summary>
    /// Checks read-only again and takes the items whose Selected flag is set from the full item
    /// list, not from Selection.Items. When none are selected, no delete is issued.
    /// </summary>
    private void DeleteSelectedItems()
    {
        var currentGraph = document.CurrentGraph;
        if(!currentGraph.IsReadOnly)
        {
            var itemsToBeDeleted = currentGraph.Items.Where(item => item.Selected).ToList();
            if(itemsToBeDeleted.Any())
            {
                document.DeleteItems(itemsToBeDeleted, deleteNodeText);
            }
        }
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Lets the list handle navigation keys first; the base class then closes the menu on
        // Escape.
        categoryList.ProcessNavigationKeys(keyData);
        return base.ProcessCmdKey(ref msg, keyData);
    }
}
