/*
 * Shows an animation blueprint's graphs, event nodes, local variables and global gameplay
 * parameters as one flat, indented list of expandable rows, and lets the user select, rename,
 * delete, reorder by drag and drop, and find references. PopulateItems rebuilds the rows through a
 * nested factory that applies the search words and each section's collapsed state. UpdateLayout
 * then gives every row its bounds from the scroll offset. Mouse handlers pass selection to the
 * document, and an in-place TextBox reports renames through its FinishEditing event. Selection
 * lives on the data model objects, and SelectedItem finds the matching row from them on every
 * access.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Genome.AnimEditor.Forms;
using AlnoTix;
using BelraLor.Graph;
using BelraLor.Helpers;
using Genome.DataModel;
using Genome.DataModel.CommonGraph;
using Genome.DataModel.EventGraph;
using Genome.DataModel.Variables;
using UiLibrary.Controls;

namespace Genome.AnimEditor.Controls
{
    using AnimEditor.Documents;
    using AnimEditor.Menus;
    using AnimEditor.Views;
    using DataModel.CommonGraph.Nodes.Variables;
    using DataModel.EventGraph.Nodes;
    using DataModel.EventGraph.Nodes.Variables;
    using Properties;
    using UiLibrary.Styles;
    using ArrowDirection = ExpandableListItem.ArrowDirection;
    using BorderStyle = ExpandableListItem.BorderStyle;

    /// <summary>
    /// List control for the components panel; edits are applied only when Document is an
    /// AnimationBlueprintDocument, and otherwise a warning is posted through the tool's message
    /// service.
    /// </summary>
    internal sealed class BlueprintComponentsList : ExpandableList
    {
        /// <summary>
        /// Builds the rows for a single PopulateItems pass from one document and one search string.
        /// Each Create method returns the rows for one section and returns nothing below a
        /// collapsed category.
        /// </summary>
        private sealed class BlueprintComponentsListItemFactory
        {
            /// <summary>
            /// Search words; a row is kept only if its name contains every word, ignoring case. An
            /// empty filter gives zero words, and All over no words is true, so every row is kept.
            /// For example, "run loop" keeps "RunLoopBlend" but drops "RunBlend".
            /// </summary>
            private readonly string[] filterWords;
            private readonly BaseAnimationBlueprintDocument document;

            public BlueprintComponentsListItemFactory(BaseAnimationBlueprintDocument document, string filter)
            {
                if (document == null)
                {
                    throw new ArgumentNullException("document");
                }

                if (filter == null)
                {
                    throw new ArgumentNullException("filter");
                }

                this.document = document;
                // RemoveEmptyEntries drops repeated spaces, so "  run  loop " yields exactly the
                // two words "run" and "loop".
                filterWords = filter.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            }

            public ExpandableListItem CreateVariablesCategoryItem()
            {
                // The row's data is the variable container itself, so the LeftArrowClicked handler
                // below can cast it back. The arrow points Right when collapsed and Down when
                // expanded.
                ExpandableListItem variablesCategoryItem = new ExpandableListItem(document.AnimationBlueprint.Variables)
                {
                    Border = BorderStyle.StrongBorder,
                    LevelIndent = 0,
                    Text = "Variables",
                    HasLeftArrow = true,
                    LeftArrow = document.AnimationBlueprint.Variables.IsCollapsed ? ArrowDirection.Right : ArrowDirection.Down,
                    IsSelected = false
                };

                // Only an editable AnimationBlueprintDocument gets the add button, which creates a
                // new bool variable.
                if (document is AnimationBlueprintDocument)
                {
                    var addBlueprintItem = new ExtraButton(Resources.AddBlueprintItem);
                    variablesCategoryItem.ExtraButtons.Add(addBlueprintItem);
                    addBlueprintItem.ButtonClicked += (sender, args) => ((AnimationBlueprintDocument)document).AddNewVariable(typeof(bool));
                }

                // If the sender is not a row, or its data is not a VariableContainer, the as casts
                // pass null to the document.
                variablesCategoryItem.LeftArrowClicked += (sender, args) => document.ChangeVariablesCategoryCollapsedState((sender as ExpandableListItem)?.data as VariableContainer);
                return variablesCategoryItem;
            }

            public List<ExpandableListItem> CreateVariablesItems()
            {
                // A collapsed category yields an empty list. Otherwise each local variable whose
                // name passes the filter becomes a row at indent 1, with its selection state
                // copied from the variable.
                return document.AnimationBlueprint.Variables.IsCollapsed
                    ? new List<ExpandableListItem>(0)
                    : document.AnimationBlueprint.Variables.LocalVariables
                        .Where(variable => filterWords.All(filter => variable.Name.ToLower().Contains(filter.ToLower())))
                        .Select(variable => new ExpandableListItem(variable)
                        {
                            Border = BorderStyle.NoBorder,
                            LevelIndent = 1,
                            Text = variable.Name,
                            HasLeftArrow = false,
                            IsSelected = variable.IsSelected
                        })
                        .ToList();
            }

            public ExpandableListItem CreateGlobalVariableCategoryItem()
            {
                // Global variables come from the GlobalVariablesManager singleton rather than the
                // document, so this category never gets an add button, even in an editable
                // document.
                ExpandableListItem globalVariableCategoryItem = new ExpandableListItem(GlobalVariablesManager.Instance.Variables)
                {
                    Border = BorderStyle.StrongBorder,
                    LevelIndent = 0,
                    Text = "Gameplay parameters",
                    HasLeftArrow = true
                };

                globalVariableCategoryItem.LeftArrow = GlobalVariablesManager.Instance.Variables.IsCollapsed ? ArrowDirection.Right : ArrowDirection.Down;
                globalVariableCategoryItem.IsSelected = false;

                // Uses the same document method as the local category and passes the global
                // container as the row data.
                globalVariableCategoryItem.LeftArrowClicked += (sender, args) => document.ChangeVariablesCategoryCollapsedState((sender as ExpandableListItem)?.data as VariableContainer);
                return globalVariableCategoryItem;
            }

            /// <summary>
            /// Same filtering and row shape as CreateVariablesItems, but over the global
            /// container's Variables.
            /// </summary>
            public List<ExpandableListItem> CreateGlobalVariableItems()
            {
                return GlobalVariablesManager.Instance.Variables.IsCollapsed
                    ? new List<ExpandableListItem>(0)
                    : GlobalVariablesManager.Instance.Variables.Variables
                        .Where(variable => filterWords.All(filter => variable.Name.ToLower().Contains(filter.ToLower())))
                        .Select(variable => new ExpandableListItem(variable)
                        {
                            Border = BorderStyle.NoBorder,
                            LevelIndent = 1,
                            Text = variable.Name,
                            HasLeftArrow = false,
                            IsSelected = variable.IsSelected
                        })
                        .ToList();
            }

            public ExpandableListItem CreateGraphsCategoryItem()
            {
                // The row's data is the blueprint itself, which is why the collapse handler casts
                // it to AnimationBlueprint.
                ExpandableListItem graphsCategoryItem = new ExpandableListItem(document.AnimationBlueprint)
                {
                    Border = BorderStyle.StrongBorder,
                    LevelIndent = 0,
                    Text = "Graphs",
                    HasLeftArrow = true
                };

                graphsCategoryItem.LeftArrow = document.AnimationBlueprint.Graphs.IsCollapsed ? ArrowDirection.Right : ArrowDirection.Down;
                graphsCategoryItem.LeftArrowClicked += (sender, args) => document.ChangeGraphsCategoryCollapsedState((sender as ExpandableListItem)?.data as AnimationBlueprint);
                return graphsCategoryItem;
            }

            /// <summary>
            /// Event rows sit at indent 2 under the EventGraph row at indent 1. Their label is
            /// BlueprintComponentName and their highlight comes from IsBlueprintComponentSelected.
            /// </summary>
            private ExpandableListItem CreateEventItem(EventNode eventNode)
            {
                return new ExpandableListItem(eventNode)
                {
                    Border = BorderStyle.NoBorder,
                    LevelIndent = 2,
                    Text = eventNode.BlueprintComponentName,
                    HasLeftArrow = false,
                    IsSelected = eventNode.IsBlueprintComponentSelected
                };
            }

            /// <summary>
            /// Returns the EventGraph row followed by its event rows, or nothing when the Graphs
            /// category is collapsed. The EventGraph row itself is always emitted, even when no
            /// event matches the filter.
            /// </summary>
            public List<ExpandableListItem> CreateEventGraphItems()
            {
                if (!document.AnimationBlueprint.Graphs.IsCollapsed)
                {
                    var eventGraph = document.AnimationBlueprint.Graphs.EventGraph;
                    // Events are filtered by Name but sorted and labelled by
                    // BlueprintComponentName, so a search word must appear in Name even when the
                    // visible label differs.
                    var eventItems =
                        eventGraph.Items.OfType<EventNode>()
                            .Where(node => filterWords.All(filter => node.Name.ToLower().Contains(filter.ToLower())))
                            .ToList()
                            .OrderBy(item => item.BlueprintComponentName)
                            .ToList()
                            .Select(CreateEventItem)
                            .ToList();

                    var eventGraphItems = new List<ExpandableListItem>();
                    var eventGraphItem = new ExpandableListItem(eventGraph)
                    {
                        Border = BorderStyle.NoBorder,
                        LevelIndent = 1,
                        Text = "EventGraph",
                        HasLeftArrow = eventItems.Count > 0,
                        IsSelected = eventGraph.IsSelected
                    };
                    // The collapse handler is attached here directly; the animation graph rows get
                    // theirs in CreateAnimationGraphItems.
                    eventGraphItem.LeftArrowClicked += (sender, args) => document.ChangeGraphCollapsedState((sender as ExpandableListItem)?.data as GenomeGraph);
                    // LeftArrow is set only for rows that show an arrow.
                    if (eventGraphItem.HasLeftArrow)
                    {
                        eventGraphItem.LeftArrow = eventGraph.IsCollapsed ? ArrowDirection.Right : ArrowDirection.Down;
                    }
                    eventGraphItems.Add(eventGraphItem);
                    // Event rows are computed in any case but are added only while the event graph
                    // is expanded.
                    if (!eventGraph.IsCollapsed)
                    {
                        eventGraphItems.AddRange(eventItems);
                    }
                    return eventGraphItems;
                }
                return new List<ExpandableListItem>(0);
            }

            public List<ExpandableListItem> CreateAnimationGraphItems()
            {
                if (!document.AnimationBlueprint.Graphs.IsCollapsed)
                {
                    // Starts the recursive build at the first graph with indent 1, so each level
                    // of subgraphs is indented one step deeper.
                    List<ExpandableListItem> graphItems = CreateGraphItems(document.AnimationBlueprint.Graphs.First, 1);
                    graphItems.ForEach(graphItem =>
                    {
                        // Every returned row gets the collapse handler, including rows without an
                        // arrow.
                        graphItem.LeftArrowClicked += (sender, args) => document.ChangeGraphCollapsedState((sender as ExpandableListItem)?.data as GenomeGraph);
                    });
                    return graphItems;
                }
                return new List<ExpandableListItem>(0);
            }

            /// <summary>
            /// Builds rows depth first for a graph and its child graphs. A graph's row is kept if
            /// any descendant row was kept or if its own FullName passes the filter, so the parents
            /// of a match stay visible. For example, if only a grandchild's FullName contains the
            /// search word, the grandchild, its parent and the root are all returned, with arrows
            /// on the parent and the root.
            /// </summary>
            private List<ExpandableListItem> CreateGraphItems(GenomeGraph graph, int levelIndent)
            {
                // Child graphs are built before deciding on this graph. Cast throws if a
                // ChildGraph is not a GenomeGraph.
                List<ExpandableListItem> childGraphItems =
                    graph.Items.Where(graphItem => graphItem.ChildGraph != null)
                        .Select(graphItem => graphItem.ChildGraph)
                        .Cast<GenomeGraph>()
                        .ToList()
                        .SelectMany(childGraph => CreateGraphItems(childGraph, levelIndent + 1))
                        .ToList();
                // The filter is tested against FullName, but the row shows Name.
                if (childGraphItems.Count > 0 || filterWords.All(filter => graph.FullName.ToLower().Contains(filter.ToLower())))
                {
                    var graphItems = new List<ExpandableListItem>();
                    var graphItem = new ExpandableListItem(graph)
                    {
                        Border = BorderStyle.NoBorder,
                        LevelIndent = levelIndent,
                        Text = graph.Name,
                        HasLeftArrow = childGraphItems.Count > 0,
                        IsSelected = graph.IsSelected
                    };
                    // Only graphs with kept children get an arrow, and its direction follows the
                    // graph's own IsCollapsed.
                    if (graphItem.HasLeftArrow)
                    {
                        graphItem.LeftArrow = graph.IsCollapsed ? ArrowDirection.Right : ArrowDirection.Down;
                    }
                    graphItems.Add(graphItem);
                    // In a collapsed graph the children are still built to decide whether it shows
                    // an arrow, but they are not added.
                    if (!graph.IsCollapsed)
                    {
                        graphItems.AddRange(childGraphItems);
                    }
                    return graphItems;
                }
                return new List<ExpandableListItem>(0);
            }
        }

        /// <summary>
        /// TextBox that sits over a row's text while the user renames it, and stays hidden and
        /// read-only at other times. Rename shows it. Return, Ctrl+S and losing focus commit the
        /// edit, Escape cancels it, and each of these raises FinishEditing once and hides the box.
        /// </summary>
        internal class InPlaceTextEditor : TextBox
        {
            private const int maxTextLength = 100;
            /// <summary>
            /// Guards against a second FinishEditing. After Return, Escape or Ctrl+S has hidden the
            /// box, the later LostFocus sees true and does nothing.
            /// </summary>
            private bool editingComplete;

            public InPlaceTextEditor(BlueprintComponentsList parent)
            {
                ManualInit(parent);
            }

            private void ManualInit(BlueprintComponentsList parent)
            {
                BackColor = StyleManager.CurrentStyle.SelectedModuleBackColor;
                ForeColor = StyleManager.CurrentStyle.SelectedTextForeColor;
                BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;

                AutoSize = false;
                Font = new Font("Segoe UI", 8f, FontStyle.Bold);
                Height = 16;
                TextAlign = HorizontalAlignment.Left;

                // MaxLength limits only what the user types; text assigned in Rename is not cut to
                // 100 characters.
                MaxLength = maxTextLength;

                ContextMenuStrip = new TextBoxContextMenu(this);

                // Parenting to the list makes the Bounds set in Rename and UpdateLayout relative
                // to the list's client area.
                Parent = parent;
                ReadOnly = true;
                Hide();

                // Clicking away commits the edit instead of cancelling it.
                LostFocus += (sender, args) =>
                {
                    if (!editingComplete)
                    {
                        FinishEditing?.Invoke(this, new FinishEditingEventArgs());
                        ReadOnly = editingComplete = true;
                        Hide();
                    }
                };

                PreviewKeyDown += OnPreviewKeyDown;
                KeyDown += OnKeyDown;
            }

            /// <summary>
            /// Called by double-click and by the context menu. Graph rows pass the owner's name as
            /// defaultName. The flag is reset first so that a later LostFocus commits. ClearUndo
            /// stops Ctrl+Z from bringing back text from an earlier edit, and SelectAll makes
            /// typing replace the old name.
            /// </summary>
            public void Rename(ExpandableListItem expandableListItem, string defaultName = null)
            {
                ReadOnly = editingComplete = false;
                Text = defaultName ?? expandableListItem.Text;
                Bounds = expandableListItem.TextBounds;
                ClearUndo();
                Show();
                Focus();
                SelectAll();
            }

            /// <summary>
            /// Ctrl+S is handled in PreviewKeyDown, which runs before KeyDown, and commits like
            /// Return without suppressing the key.
            /// </summary>
            private void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs previewKeyDownEventArgs)
            {
                if (previewKeyDownEventArgs.KeyCode == Keys.S && previewKeyDownEventArgs.Control)
                {
                    FinishEditing?.Invoke(this, new FinishEditingEventArgs());
                    ReadOnly = editingComplete = true;
                    Hide();
                }
            }

            /// <summary>
            /// Return commits and Escape raises FinishEditing with EditingCancelled set.
            /// </summary>
            private void OnKeyDown(object sender, KeyEventArgs keyEventArgs)
            {
                switch (keyEventArgs.KeyCode)
                {
                    case Keys.Return:
                        {
                            FinishEditing?.Invoke(this, new FinishEditingEventArgs());
                            break;
                        }

                    case Keys.Escape:
                        {
                            FinishEditing?.Invoke(this, new FinishEditingEventArgs { EditingCancelled = true });
                            break;
                        }
                }

                // The box is hidden only after the handlers have run, so they can still read Text.
                // SuppressKeyPress stops the key from reaching the TextBox as a character.
                if (keyEventArgs.KeyCode == Keys.Return || keyEventArgs.KeyCode == Keys.Escape)
                {
                    keyEventArgs.SuppressKeyPress = true;
                    ReadOnly = editingComplete = true;
                    Hide();
                }
            }

            public event EventHandler<FinishEditingEventArgs> FinishEditing;

            public class FinishEditingEventArgs : EventArgs
            {
                public bool EditingCancelled { get; set; }
            }
        }

        /// <summary>
        /// Serves two uses: the minimum pointer travel in pixels before a variable drag starts, and
        /// the extra vertical gap UpdateLayout puts before each category row after the first.
        /// </summary>
        private const int dragThreshold = 5;
        private VariableDragDropHint variableDragDropHint;
        private readonly ComponentsListContextMenu contextMenu;
        private InPlaceTextEditor itemNameTextEditor;

        /// <summary>
        /// Set on every mouse press. OnMouseMove measures drag distance from it, and the dragged
        /// variable is looked up at this point, not at the current pointer position.
        /// </summary>
        private Point lastMouseClickedPosition;

        /// <summary>
        /// Read from ActiveView on every access. It is null when there is no view or the view's
        /// document is not a BaseAnimationBlueprintDocument.
        /// </summary>
        public BaseAnimationBlueprintDocument Document => ActiveView?.WorkingDocument as BaseAnimationBlueprintDocument;
        public BaseAnimationBlueprintView ActiveView { get; set; }
        /// <summary>
        /// True for any other document type, including when Document is null.
        /// </summary>
        public bool IsReadOnly => !(Document is AnimationBlueprintDocument);
        public string SearchText { get; set; } = string.Empty;

        /// <summary>
        /// Finds the row of the selected object, checking in this order: a selected variable, a
        /// selected event node, a selected UpdateAnimationEventNode, then the first selected graph
        /// under the first graph. It returns null when that object has no row because its category
        /// is collapsed or the filter hides it. It is recomputed on every get, so handlers that
        /// read it several times repeat the search.
        /// </summary>
        private ExpandableListItem SelectedItem
        {
            get
            {
                Variable selectedVariable = Document.AnimationBlueprint.Variables.Variables.FirstOrDefault(v => v.IsSelected);
                if (selectedVariable != null)
                {
                    ExpandableListItem result = Items.FirstOrDefault(item => item.data.Equals(selectedVariable));
                    return result;
                }

                EventNode eventNode = Document.AnimationBlueprint.Graphs.EventGraph.Items.OfType<EventNode>().FirstOrDefault(item => item.IsBlueprintComponentSelected);
                if (eventNode != null)
                {
                    return Items.FirstOrDefault(item => item.data.Equals(eventNode));
                }

                UpdateAnimationEventNode updateAnimationEventNode =
                    Document.AnimationBlueprint.Graphs.EventGraph.Items.OfType<UpdateAnimationEventNode>().FirstOrDefault(item => item.IsBlueprintComponentSelected);
                if (updateAnimationEventNode != null)
                {
                    return Items.FirstOrDefault(item => item.data.Equals(updateAnimationEventNode));
                }

                // If no graph is selected, selectedGraph is null, no row's data equals it, and the
                // result is null.
                var selectedGraph = (GenomeGraph)Document.AnimationBlueprint.Graphs.First.ThisAndDescendants.FirstOrDefault(g => ((GenomeGraph)g).IsSelected);
                return Items.FirstOrDefault(item => item.data.Equals(selectedGraph));
            }
        }

        public ComponentsListContextMenu ComponentContextMenu => contextMenu;

        protected override int ScrollOffset { get; set; }

        /// <summary>
        /// The context menu must exist before ManualInit, which subscribes to its events.
        /// </summary>
        public BlueprintComponentsList()
        {
            contextMenu = new ComponentsListContextMenu(this);
            ManualInit();
        }

        private void ManualInit()
        {
            // Drag and drop here only reorders variables. The payload is the variable's Guid, set
            // in OnMouseMove.
            AllowDrop = true;
            GiveFeedback += OnGiveFeedback;
            DragDrop += OnDragDrop;
            DragOver += OnDragOver;
            QueryContinueDrag += OnQueryContinueDrag;

            contextMenu.DeleteClicked += ContextMenuOnDeleteClicked;
            contextMenu.RenameClicked += ContextMenuOnRenameClicked;
            contextMenu.FindReferencesClicked += ContextMenuOnFindReferencesClicked;

            variableDragDropHint = new VariableDragDropHint(this);
            itemNameTextEditor = new InPlaceTextEditor(this);
            // All renames, whether started by double-click or the context menu, end in this one
            // handler.
            itemNameTextEditor.FinishEditing += ItemNameTextBoxOnFinishEditing;
        }

        /// <summary>
        /// Applies a committed rename to the selected row's object. It relies on the renamed row
        /// being the selected one; OnMouseDown selects a row before its double-click fires. Only
        /// variables and graphs can be renamed, and unchanged text does nothing.
        /// </summary>
        private void ItemNameTextBoxOnFinishEditing(object sender, InPlaceTextEditor.FinishEditingEventArgs finishEditingEventArgs)
        {
            var document = Document as AnimationBlueprintDocument;
            if (document != null)
            {
                if (!finishEditingEventArgs.EditingCancelled && SelectedItem.Text != itemNameTextEditor.Text)
                {
                    if (SelectedItem?.data is Variable)
                    {
                        document.RenameVariable((Variable)SelectedItem.data, itemNameTextEditor.Text);
                    }
                    else if (SelectedItem?.data is GenomeGraph)
                    {
                        document.RenameGraph((GenomeGraph)SelectedItem.data, itemNameTextEditor.Text);
                    }
                }
            }
            else
            {
                // A read-only document cannot start a rename by double-click, but the context menu
                // can, so the edit is rejected here with a warning.
                ToolFramework.Instance.MessageService.PostWarningMessage("[AnimEditor] Attempt to rename an item of an AnimationBlueprint resource");
            }
        }

        /// <summary>
        /// Graph rows are prefilled with the owner's name rather than the row text. This path
        /// checks neither IsReadOnly nor CanBeRenamed; the finish handler rejects read-only
        /// documents.
        /// </summary>
        private void ContextMenuOnRenameClicked(object sender, EventArgs eventArgs)
        {
            if (SelectedItem != null)
            {
                var g = SelectedItem.data as Graph;
                if (g != null)
                {
                    itemNameTextEditor.Rename(SelectedItem, g.Owner.Name);
                }
                else
                {
                    itemNameTextEditor.Rename(SelectedItem);
                }
            }
        }

        private void ContextMenuOnDeleteClicked(object sender, EventArgs eventArgs)
        {
            DeleteSelectedItem();
        }

        private void ContextMenuOnFindReferencesClicked(object sender, EventArgs eventArgs)
        {
            FindSelectedItemReferences();
        }

        /// <summary>
        /// Hides the hint however the drag ends, whether dropped or cancelled.
        /// </summary>
        private void OnQueryContinueDrag(object sender, QueryContinueDragEventArgs queryContinueDragEventArgs)
        {
            if (queryContinueDragEventArgs.Action == DragAction.Drop || queryContinueDragEventArgs.Action == DragAction.Cancel)
            {
                variableDragDropHint.Hide();
            }
        }

        /// <summary>
        /// Move is allowed only over a variable row, so a drop elsewhere is refused by WinForms and
        /// OnDragDrop is not raised. Drag coordinates are in screen space and must be converted to
        /// client space.
        /// </summary>
        private void OnDragOver(object sender, DragEventArgs dragEventArgs)
        {
            dragEventArgs.Effect = FindTargetVariable(PointToClient(new Point(dragEventArgs.X, dragEventArgs.Y))) != null ? DragDropEffects.Move : DragDropEffects.None;
        }

        private void OnDragDrop(object sender, DragEventArgs dragEventArgs)
        {
            var document = Document as AnimationBlueprintDocument;
            if (document != null)
            {
                // as Guid? gives null for any other payload, and a Guid compared with a null Guid?
                // is never equal, so a foreign drop finds no variable and does nothing. A global
                // variable's Id is also not found here.
                var variableId = dragEventArgs.Data.GetData(typeof(Guid)) as Guid?;
                Variable draggedVariable = document.AnimationBlueprint.Variables.Variables.FirstOrDefault(v => v.Id == variableId);
                if (draggedVariable != null)
                {
                    Variable targetVariable = FindTargetVariable(PointToClient(new Point(dragEventArgs.X, dragEventArgs.Y)));
                    if (targetVariable != null)
                    {
                        // Both indexes come from the document's variable list. For example, with
                        // variables A, B, C, dropping A onto C gives targetIndex 2 and
                        // draggedIndex 0, so MoveVariable(A, 2) runs. Dropping a variable onto
                        // itself calls nothing.
                        int targetIndex = document.AnimationBlueprint.Variables.Variables.IndexOf(targetVariable);
                        int draggedIndex = document.AnimationBlueprint.Variables.Variables.IndexOf(draggedVariable);
                        if (targetIndex != draggedIndex)
                        {
                            document.MoveVariable(draggedVariable, targetIndex);
                        }
                    }
                }
            }
            else
            {
                ToolFramework.Instance.MessageService.PostWarningMessage("[AnimEditor] Attempt to drop something to an AnimationBleprint resource");
            }
        }

        /// <summary>
        /// Replaces the drag cursor with the default arrow and lets the hint show the current
        /// effect instead.
        /// </summary>
        private void OnGiveFeedback(object sender, GiveFeedbackEventArgs giveFeedbackEventArgs)
        {
            giveFeedbackEventArgs.UseDefaultCursors = false;
            System.Windows.Forms.Cursor.Current = Cursors.Default;
            variableDragDropHint.UpdateHint(giveFeedbackEventArgs.Effect);
        }

        /// <summary>
        /// Layout depends on ScrollOffset, so rows are repositioned before the repaint.
        /// </summary>
        public void SetScrollOffset(int value)
        {
            ScrollOffset = value;
            UpdateLayout();
            Invalidate();
        }

        /// <summary>
        /// Rebuilds every row from scratch in fixed order: Graphs category, animation graphs, event
        /// graph, Variables category, local variables, Gameplay parameters category, global
        /// variables. The argument is only checked for null; the factory reads Document's
        /// blueprint. Rows get no bounds here; UpdateLayout assigns them.
        /// </summary>
        public void PopulateItems(AnimationBlueprint animationBlueprint)
        {
            Items.Clear();
            if (animationBlueprint != null)
            {
                var itemFactory = new BlueprintComponentsListItemFactory(Document, SearchText);

                // Graphs
                Items.Add(itemFactory.CreateGraphsCategoryItem());

                List<ExpandableListItem> graphItems = itemFactory.CreateAnimationGraphItems();
                // Fresh rows are created on each rebuild, so the double-click handlers are
                // attached to the new rows every time.
                RegisterGraphItemsClicked(graphItems);

                Items.AddRange(graphItems);

                List<ExpandableListItem> eventGraphItems = itemFactory.CreateEventGraphItems();
                RegisterGraphItemsClicked(eventGraphItems);

                Items.AddRange(eventGraphItems);

                // Variables
                Items.Add(itemFactory.CreateVariablesCategoryItem());

                List<ExpandableListItem> variablesItems = itemFactory.CreateVariablesItems();
                RegisterVariableClicked(variablesItems);

                Items.AddRange(variablesItems);

                // Global variables
                Items.Add(itemFactory.CreateGlobalVariableCategoryItem());
                // Global variable rows get no double-click handler, so they cannot be renamed from
                // the list.
                Items.AddRange(itemFactory.CreateGlobalVariableItems());
            }
        }

        /// <summary>
        /// Stacks the rows top to bottom: each row is 18 px high and the next starts 19 px lower,
        /// and each category row after the first is pushed down 5 px more. For example, with top 0,
        /// scroll 0 and one graph row: Graphs at 0, graph at 19, EventGraph at 38, Variables at 62.
        /// </summary>
        public void UpdateLayout()
        {
            bool first = true;
            int offsetY = ClientRectangle.Top - ScrollOffset;
            Items.ForEach(item =>
            {
                if (item.Border == BorderStyle.StrongBorder)
                {
                    if (!first)
                    {
                        offsetY += dragThreshold;
                    }
                    else
                    {
                        first = false;
                    }
                }
                item.Bounds = new Rectangle(ClientRectangle.Left, offsetY, ClientRectangle.Width, 18);
                // The 1 px gap between rows is why FindTargetVariable makes each row 1 px taller,
                // so a drag over the gap still finds a row.
                offsetY += 19;
            });

            // Update rename positions.
            if (itemNameTextEditor != null && itemNameTextEditor.Visible && SelectedItem != null)
            {
                itemNameTextEditor.Bounds = SelectedItem.TextBounds;
            }
        }

        /// <summary>
        /// Double-clicking a graph that is not current makes it current. Double-clicking the
        /// current graph starts a rename, if the document is editable and the graph can be renamed.
        /// Double-clicking an event node opens its owner graph, centres the node and moves focus to
        /// the graph view.
        /// </summary>
        private void RegisterGraphItemsClicked(List<ExpandableListItem> graphItems)
        {
            graphItems.ForEach(item =>
            {
                item.ItemDoubleClicked += (sender, args) =>
                {
                    var g = ((ExpandableListItem)sender).data as Graph;
                    if (g != null)
                    {
                        if (Document.CurrentGraph != g)
                        {
                            // Change current graph if it's different
                            Document.ChangeCurrentGraph(g);
                        }
                        else if (!IsReadOnly && g.CanBeRenamed)
                        {
                            itemNameTextEditor.Rename((ExpandableListItem)sender, g.Owner.Name);
                        }
                    }
                    else
                    {
                        var event_node = ((ExpandableListItem)sender).data as EventNode;
                        if (event_node != null)
                        {
                            if (Document.CurrentGraph != event_node.Owner)
                            {
                                // Change current graph if it's different
                                Document.ChangeCurrentGraph(event_node.Owner);
                            }

                            Document.SelectAndCenterEventNode(Document.AnimationBlueprint, event_node);
                            ActiveView?.SetFocusOnGraphView();
                        }
                    }
                };
            });
        }
    
        /// <summary>
        /// Double-clicking a local variable starts a rename, unless the document is read-only.
        /// </summary>
        private void RegisterVariableClicked(List<ExpandableListItem> variableItems)
        {
            variableItems.ForEach(item =>
            {
                item.ItemDoubleClicked += (sender, args) =>
                {
                    if (!IsReadOnly)
                    {
                        itemNameTextEditor.Rename(sender as ExpandableListItem);
                    }
                };
            });
        }
         

        /// <summary>
        /// Delete works only in editable documents and acts on SelectedItem, which the last mouse
        /// press set.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!IsReadOnly && e.KeyCode == Keys.Delete)
            {
                DeleteSelectedItem();
            }
        }

        /// <summary>
        /// Rebuilds the document's find-references results for the selected variable. Every GetNode
        /// or SetNode in any descendant of the root graph container whose variable has the same Id
        /// counts as a match. Matches are grouped by owning graph, and each group becomes a
        /// GraphReference holding one GraphItemReference per node. When nothing is selected, the
        /// selection is not a variable, or nothing matches, one EmptyReference is added instead.
        /// </summary>
        private void FindSelectedItemReferences()
        {
            var findReferenceResults = Document.AnimationBlueprint.FindReferencesResults;
            findReferenceResults.ReferenceContainer.Clear();

            Variable selectedVariable = SelectedItem?.data as Variable;

            if (selectedVariable != null)
            {
                var matchVariables =
                    Document.RootGraphContainer.Descendants
                        .SelectMany(graph => graph.Items)
                        .Where(
                            item =>
                            {
                                var getNode = item as GetNode;
                                var setNode = item as SetNode;
                                Variable variable = getNode != null ? getNode.Variable : setNode?.Variable;
                                return variable !=null && variable.Id == selectedVariable.Id;
                            }
                    );
                // Group them together per graph so for every graph that contains a variable reference a new group is created
                IEnumerable<IGrouping<Graph, GraphItem>> group =
                    matchVariables.ToLookup(x => x.Owner);

                foreach (var matchVariableKey in group)
                {
                    findReferenceResults.ReferenceContainer.References.Add(new Genome.DataModel.FindReferences.GraphReference(matchVariableKey.Key));
                    matchVariableKey.ToList().ForEach(matchNodeVariable =>
                    {
                        // Last() is the GraphReference added just above in this iteration.
                        findReferenceResults.ReferenceContainer.References
                            .Last()
                            .ReferenceContainer
                            .References.Add(new Genome.DataModel.FindReferences.GraphItemReference(matchNodeVariable));
                    });
                }
            }

            if (!findReferenceResults.ReferenceContainer.References.Any())
            {
                findReferenceResults.ReferenceContainer.References.Add(new Genome.DataModel.FindReferences.EmptyReference());
            }

            Document.Update(false);
        }

        /// <summary>
        /// Deletes the selected row's object by its type: variables go through DeleteVariable's
        /// confirmation, graphs go to DeleteGraph, and other graph items such as event nodes go to
        /// DeleteGraphItem. Data of any other type, such as category rows, is ignored.
        /// </summary>
        private void DeleteSelectedItem()
        {
            var document = Document as AnimationBlueprintDocument;
            if (document != null)
            {
                if (SelectedItem != null)
                {
                    if (SelectedItem.data is Variable)
                    {
                        DeleteVariable((Variable)SelectedItem.data);
                    }
                    else if (SelectedItem.data is GenomeGraph)
                    {
                        document.DeleteGraph((GenomeGraph)SelectedItem.data);
                    }
                    else if (SelectedItem.data is GraphItem)
                    {
                        document.DeleteGraphItem((GraphItem)SelectedItem.data);
                    }
                }
            }
            else
            {
                ToolFramework.Instance.MessageService.PostWarningMessage("[AnimEditor] Attempt to delete an item of an AnimationBlueprint resource");
            }
        }

        /// <summary>
        /// Before deleting, every item in the blueprint's graphs is checked for a variable node
        /// that holds this exact variable instance. Any hit asks for Yes/No confirmation, and No
        /// keeps the variable.
        /// </summary>
        private void DeleteVariable(Variable variable)
        {
            var document = Document as AnimationBlueprintDocument;
            if (document != null)
            {
                bool deleteVariable = true;
                if (
                    document.AnimationBlueprint.Graphs.Descendants.SelectMany(graph => graph.Items)
                        .Where(item => item is IVariableNode && ((IVariableNode)item).Variable == variable)
                        .ToList().Any()
                    )
                {
                    DialogResult result = MessageBox.Show(string.Format("Variable {0} is in use! Do you really want to delete it?", variable.Name), "Warning",
                        MessageBoxButtons.YesNo);
                    if (result == DialogResult.No)
                    {
                        deleteVariable = false;
                    }
                }

                if (deleteVariable)
                {
                    document.DeleteVariable(variable);
                }
            }
            else
            {
                ToolFramework.Instance.MessageService.PostWarningMessage("[AnimEditor] Attempt to delete a variable of an AnimationBlueprint resource");
            }
        }

        /// <summary>
        /// Returns the variable of the first row whose bounds, grown 1 px downward, contain the
        /// client point. It returns null over empty space and over non-variable rows. Global
        /// variable rows count too.
        /// </summary>
        public Variable FindTargetVariable(Point location)
        {
            ExpandableListItem item = Items.FirstOrDefault(i =>
            {
                var bounds = new Rectangle(i.Bounds.X, i.Bounds.Y, i.Bounds.Width, i.Bounds.Height + 1);
                bool contains = bounds.Contains(location);
                return contains;
            });
            return item?.data as Variable;
        }

        /// <summary>
        /// Taking focus lets Delete reach OnKeyDown. Both left and right presses select the row's
        /// object, so the context menu opened on release acts on the clicked row. Category rows
        /// select nothing.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            lastMouseClickedPosition = e.Location;

            ExpandableListItem item = Items.FirstOrDefault(i => i.Bounds.Contains(new Point(e.X, e.Y)));

            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                if (item != null)
                {
                    if (item.data is Variable)
                    {
                        Document.SelectVariable(Document.AnimationBlueprint, (Variable)item.data);
                    }
                    else if (item.data is GenomeGraph)
                    {
                        Document.SelectGraph(Document.AnimationBlueprint, item.data as GenomeGraph);
                    }
                    else if (item.data is EventNode)
                    {
                        Document.SelectEvent(Document.AnimationBlueprint, item.data as EventNode);
                    }
                }
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// A variable drag starts only in an editable document, with the left button held, once the
        /// pointer is more than 5 px from where the press began, and only if that press was on a
        /// variable row. DoDragDrop blocks until the drag ends, and the Guid it carries is what
        /// OnDragDrop reads back.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!IsReadOnly && e.Button == MouseButtons.Left && GeometryHelper.Distance(e.Location, lastMouseClickedPosition) > dragThreshold)
            {
                Variable variable = FindTargetVariable(lastMouseClickedPosition);
                if (variable != null)
                {
                    variableDragDropHint.DraggableVariable = variable;
                    variableDragDropHint.Show();

                    DoDragDrop(variable.Id, DragDropEffects.Copy | DragDropEffects.Move);
                }
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Right release opens the context menu for the row under the pointer, which is null over
        /// empty space.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            ExpandableListItem item = Items.FirstOrDefault(i => i.Bounds.Contains(new Point(e.X, e.Y)));
            if (e.Button == MouseButtons.Right)
            {
                contextMenu.Show(item);
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Releases the hint, the context menu and the rename box, which ManualInit and the
        /// constructor created for this list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                variableDragDropHint.Dispose();
                contextMenu.Dispose();
                itemNameTextEditor.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
