/*
 * Mirrors a document's graph for the editor canvas: its size, scroll offset and zoom level, plus
 * observable collections of item and connection view models. SyncToModel pulls this state from the
 * document and reconciles the collections by removing, refreshing and adding entries.
 * CommitChanges works the other way: it writes a changed canvas size straight to the document,
 * then compares view-model state with the model and issues commands for selection, z-order, item
 * moves, zoom and pan. A size commit sets a flag that the next SyncGraphItems consumes to
 * invalidate every item position. A nested factory builds item view models, mapping model types to
 * view-model types through DataModelTypeAttribute.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GraphLibrary.Commands;
using GraphLibrary.Documents;
using GraphLibrary.MVVM.ViewModels.Connections;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor.Graph;
using BelraLor.Helpers;
using AlnoTix;
using UiLibrary.Commands;
using Command = UiLibrary.Commands.Command;

namespace GraphLibrary.MVVM.ViewModels
{
    public class GraphViewModel : BaseGraphViewModel
    {
        private double x;
        private double y;
        private int zoomLevel;
        private double graphWidth;
        private double graphHeight;
        /// <summary>
        /// Set by CommitChanges when a canvas size was written to the document, and cleared by the
        /// next SyncGraphItems after it invalidates every item position.
        /// </summary>
        private bool invalidItemsPositions;

        public ObservableCollection<GraphItemViewModel> GraphItems { get; } = new ObservableCollection<GraphItemViewModel>();
        public ObservableCollection<ConnectionViewModel> Connections { get; } = new ObservableCollection<ConnectionViewModel>();

        public GraphViewModel(GraphDocument graphDocument, Graph currentGraph) 
            : base(graphDocument, currentGraph)
        {
            InitializeFromModel();
        }

        public double GraphWidth
        {
            get { return graphWidth; }
            set
            {
                // Non-positive sizes are ignored, so the canvas keeps its last positive width;
                // GraphHeight below follows the same rule.
                if (value <= 0.0 || value.Equals(graphWidth)) return;
                graphWidth = value;
                OnPropertyChanged(nameof(GraphWidth));
            }
        }

        public double GraphHeight
        {
            get { return graphHeight; }
            set
            {
                if (value <= 0.0 || value.Equals(graphHeight)) return;
                graphHeight = value;
                OnPropertyChanged(nameof(GraphHeight));
            }
        }

        /// <summary>
        /// Grid spacing is a constant 20 in both directions; nothing in this class changes it.
        /// </summary>
        public double GridCellWidth => 20.0;
        public double GridCellHeight => 20.0;

        public double X
        {
            get { return x; }
            set
            {
                if (x.Equals(value)) return;
                x = value;
                OnPropertyChanged(nameof(X));
                // XInView is derived from X, so its notification is raised together with X's.
                OnPropertyChanged(nameof(XInView));
            }
        }

        public double Y
        {
            get { return y; }
            set
            {
                if (y.Equals(value)) return;
                y = value;
                OnPropertyChanged(nameof(Y));
                OnPropertyChanged(nameof(YInView));
            }
        }

        /// <summary>
        /// Centre coordinate: X plus half the width. With X at 100 and GraphWidth at 400, XInView
        /// is 300, and setting XInView to 300 puts X back at 100.
        /// </summary>
        public double XInView
        {
            get { return X + 0.5 * GraphWidth; }
            set { X = value - 0.5 * GraphWidth; }
        }

        public double YInView
        {
            get { return Y + 0.5 * GraphHeight; }
            set { Y = value - 0.5 * GraphHeight; }
        }

        public int ZoomLevel
        {
            get { return zoomLevel; }
            set
            {
                // Levels are clamped to the range 0 through 12, so 15 becomes 12 and -3 becomes 0;
                // a value that equals the current level after clamping raises no notification.
                int newValue = MathHelper.Clamp(value, 0, 12);
                if (newValue == zoomLevel) return;
                zoomLevel = newValue;
                OnPropertyChanged(nameof(ZoomLevel));
                OnPropertyChanged(nameof(Zoom));
            }
        }

        /// <summary>
        /// The scale factor comes from the document's level-to-zoom mapping, which is why Zoom is
        /// notified whenever ZoomLevel changes.
        /// </summary>
        public double Zoom => Document.GetZoomForZoomLevel(ZoomLevel);

        public void DeselectAllItems()
        {
            Document.DeselectAll();
        }

        public bool IsReadOnly => CurrentGraph.IsReadOnly;

        #region Synchronization

        public override void SyncToModel()
        {
            // The base call may switch CurrentGraph to the document's graph, so the collections
            // below are reconciled against that graph.
            base.SyncToModel();

            GraphWidth = Document.Width;
            GraphHeight = Document.Height;
            X = Document.X;
            Y = Document.Y;
            ZoomLevel = Document.ZoomLevel;

            SyncGraphItems();
            SyncConnections();
        }

        public override void CommitChanges()
        {
            base.CommitChanges();

            try
            {
                // Size differences under 1e-3 count as equal. A larger difference is written
                // straight to the document rather than through a command.
                if (!MathHelper.DoubleEqual(GraphWidth, Document.Width, 1e-3))
                {
                    Document.Width = GraphWidth;
                    
                    invalidItemsPositions = true;
                }

                if (!MathHelper.DoubleEqual(GraphHeight, Document.Height, 1e-3))
                {
                    Document.Height = GraphHeight;

                    invalidItemsPositions = true;
                }

                var graphItemRelatedCommands = new List<Command>();
                // Selection commands are built only when at least one item's view-model selection
                // differs from its model selection.
                if (GraphItems.Any(viewModel => viewModel.IsSelected != viewModel.GraphItemModel.Selected))
                {
                    var deselectAllCommand = Document.GetDeselectAllCommand();
                    if (deselectAllCommand != null)
                    {
                        graphItemRelatedCommands.Add(deselectAllCommand);
                    }

                    var graphItemViewModels = GraphItems.Where(item => item.IsSelected).ToList();
                    // Collects one ZIndex per model item, in the container's item order, taken
                    // from the matching view model. If an item has no view model, First throws and
                    // the catch below reports the error.
                    var zIndices =
                        CurrentGraph.ItemsContainer.Items.Select(
                            item => GraphItems.First(vm => vm.GraphItemModel == item).ZIndex).ToList();
                    // Selected view models are selected again after the deselect-all, and the
                    // z-order command comes last, so the whole selection change is issued
                    // together.
                    graphItemRelatedCommands.AddRange(
                        graphItemViewModels
                            .Select(viewModel => new SelectGraphItemCommand(viewModel.GraphItemModel)));
                    graphItemRelatedCommands.Add(
                        new ChangeGraphZIndicesCommand(CurrentGraph, zIndices));
                }

                // Positions are compared exactly here, without the tolerance used for the canvas
                // size.
                var moveCommands = GraphItems
                    .Where(viewModel =>
                        !viewModel.X.Equals(viewModel.GraphItemModel.X) ||
                        !viewModel.Y.Equals(viewModel.GraphItemModel.Y))
                    .Select(viewModel => (Command) new MoveGraphItemCommand(viewModel.GraphItemModel, viewModel.X, viewModel.Y))
                    .ToList();
                bool hasMoveCommands = moveCommands.Any();

                // The count includes the deselect-all and z-index commands, so selecting a single
                // item already gives three commands and the plural text. Any move overrides the
                // selection text.
                string itemCommandText =
                    graphItemRelatedCommands.Count > 1 ? "Select graph items" : "Select graph item";
                if (moveCommands.Count > 1)
                {
                    itemCommandText = "Move graph items";
                }
                else if (moveCommands.Count > 0)
                {
                    itemCommandText = "Move graph item";
                }

                Command itemsCommand = null;
                // Selection commands come before move commands in one composite command.
                var subcommands = graphItemRelatedCommands.Concat(moveCommands).ToArray();
                if (subcommands.Length > 0)
                {
                    itemsCommand = new Command(itemCommandText, hasMoveCommands, subcommands);
                }

                ZoomGraphCommand zoomCommand = null;
                MoveGraphCommand graphMoveCommand = null;
                // Zoom takes precedence over pan. The zoom command carries the current X and Y as
                // well, so a pan command is built only when the zoom level is unchanged.
                if (ZoomLevel != Document.ZoomLevel)
                {
                    zoomCommand = new ZoomGraphCommand(Document, ZoomLevel, X, Y);
                }
                else if (!X.Equals(Document.X) || !Y.Equals(Document.Y))
                {
                    graphMoveCommand = new MoveGraphCommand(Document, X, Y);
                }

                if (itemsCommand != null)
                {
                    // Item changes and the view change go into one Do call; the second element is
                    // the zoom command if there is one, otherwise the pan command.
                    Document.Commands.Do(new[] { itemsCommand, zoomCommand ?? (Command)graphMoveCommand });
                }
                else if (zoomCommand != null)
                {
                    // A change that is only a zoom goes through JoinAndDo instead of Do.
                    Document.Commands.JoinAndDo(zoomCommand);
                }
                else if (graphMoveCommand != null)
                {
                    Document.Commands.Do(graphMoveCommand);
                }
            }
            catch (Exception ex)
            {
                // Errors from any step, including command construction, are reported rather than
                // rethrown. A size already written to the document above is kept.
                ToolFramework.Instance.MessageService?.PostErrorMessage(
                    $"[GraphLibrary] Cannot execute command to select, deselect or move graph items\nDeatiled error message:\n{ex.Message}\nStack trace:{ex.StackTrace}");
            }
        }

        private void SyncGraphItems()
        {
            // Remove deleted graph items.
            GraphItems.Where(item => !CurrentGraph.ItemsContainer.Items.Contains(item.GraphItemModel))
                .ToList()
                .ForEach(item => GraphItems.Remove(item));

            // Sync existing or changed graph items
            var copyList = GraphItems.ToList();
            // Positions are invalidated before SyncToModel runs, so after a canvas size commit
            // each remaining item refreshes from an invalidated position.
            if (invalidItemsPositions)
            {
                invalidItemsPositions = false;
                copyList.ForEach(item => item.InvalidatePosition());
            }

            // Only the items that existed before this step are synced here; items added below are
            // built fresh from the model and are not in copyList.
            copyList.ForEach(item => item.SyncToModel());

            // Add new graph items.
            CurrentGraph.ItemsContainer.Items.Where(item => !copyList.Exists(vm => vm.GraphItemModel.Equals(item)))
                .Select(item => GraphItemViewModelFactory.CreateGraphItemViewModel(this, item)).ToList()
                .ForEach(item => AddGraphItem(item));
        }

        private void AddGraphItem(GraphItemViewModel item)
        {
            // The enabled state is set once, when an item is added, from the graph's current
            // IsReadOnly value.
            item.IsEnabled = !IsReadOnly;
            GraphItems.Add(item);
        }

        private void SyncConnections()
        {
            // Remove deleted connections.
            foreach (var connectionViewModel in Connections.ToList())
            {
                // A connection view model is dropped once the graph's connection collection no
                // longer contains its model.
                if (!currentGraph.Connections.Connections.Contains(connectionViewModel.Model))
                {
                    Connections.Remove(connectionViewModel);
                }
            }

            // Sync existing or changed connections
            foreach (var connectionViewModel in Connections)
            {
                connectionViewModel.SyncToModel();
            }

            // Add new connections.
            foreach (var connection in currentGraph.Connections.Connections)
            {
                // Compares models by reference, so each model connection gets exactly one view
                // model, even across repeated syncs.
                if (Connections.All(connectionViewModel => connectionViewModel.Model != connection))
                {
                    Connections.Add(ConnectionViewModelFactory.CreateLinkViewModel(this, connection));
                }
            }
        }

        #endregion

        private void InitializeFromModel()
        {
            // The fields are written directly, so no notifications are raised; ZoomLevel goes
            // through its setter so the document's level is clamped to the range 0 through 12.
            graphWidth = Document.Width;
            graphHeight = Document.Height;
            x = Document.X;
            y = Document.Y;
            ZoomLevel = Document.ZoomLevel;

            foreach (var graphItem in currentGraph.Items)
            {
                AddGraphItem(GraphItemViewModelFactory.CreateGraphItemViewModel(this, graphItem));
            }

            foreach (var connection in currentGraph.Connections.Connections)
            {
                Connections.Add(ConnectionViewModelFactory.CreateLinkViewModel(this, connection));
            }
        }

        /// <summary>
        /// Chooses the view-model class that wraps a model item and caches the choice per exact
        /// runtime type in a static map shared by all GraphViewModel instances.
        /// </summary>
        private static class GraphItemViewModelFactory
        {
            internal static GraphItemViewModel CreateGraphItemViewModel(GraphViewModel graphViewModel, GraphItem graphItem)
            {
                Type dataModelType = graphItem.GetType();

                if (ModelTypeToViewModelTypeMap.ContainsKey(dataModelType))
                {
                    // Mapped types are created through reflection, so each mapped class needs a
                    // constructor that accepts the graph view model and the item.
                    return (GraphItemViewModel)Activator.CreateInstance(ModelTypeToViewModelTypeMap[dataModelType], graphViewModel, graphItem);
                }
                
                // On a cache miss, every loaded assembly is scanned for GraphItemViewModel
                // subclasses that carry DataModelTypeAttribute.
                var typesWithParentViewModel = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(BelraLor.AssemblyExtension.GetLoadableTypes)
                    .Where(type => type.IsSubclassOf(typeof(GraphItemViewModel)))
                    .Where(type => type.GetCustomAttributes(typeof(DataModelTypeAttribute), true).Any())
                    .ToList();

                foreach (var type in typesWithParentViewModel)
                {
                    Type dataModelTypeAttribute =
                        type.GetCustomAttributes(typeof(DataModelTypeAttribute), true)
                            .Cast<DataModelTypeAttribute>()
                            .First()
                            .ModelType;
                    // Maps each attribute's model type to its class. Because the lookup passes
                    // inherit true, a subclass of an annotated view model also matches, and the
                    // type scanned last wins.
                    ModelTypeToViewModelTypeMap[dataModelTypeAttribute] = type;
                }
                
                // Matching is by exact type, so a model subclass with no view model annotated for
                // it falls through to the base GraphItemViewModel.
                if (ModelTypeToViewModelTypeMap.ContainsKey(dataModelType))
                {
                    return (GraphItemViewModel)Activator.CreateInstance(ModelTypeToViewModelTypeMap[dataModelType],
                        graphViewModel, graphItem);
                }

                // Caching the fallback keeps later items of this type from triggering another
                // assembly scan.
                ModelTypeToViewModelTypeMap[dataModelType] = typeof(GraphItemViewModel);
                return new GraphItemViewModel(graphViewModel, graphItem);
            }

            private static readonly Dictionary<Type, Type> ModelTypeToViewModelTypeMap = new Dictionary<Type, Type>();
        }
    }

    /// <summary>
    /// Marks a GraphItemViewModel subclass as the view model for the given model type; the factory
    /// above reads it through reflection.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DataModelTypeAttribute : Attribute
    {
        public DataModelTypeAttribute(Type modelType)
        {
            ModelType = modelType;
        }

        public Type ModelType { get; }
    }
}
