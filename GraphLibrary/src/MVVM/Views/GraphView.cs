using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GraphLibrary.Behaviors;
using GraphLibrary.Documents;
using GraphLibrary.MVVM.Controls;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using GraphLibrary.MVVM.ViewModels.Sockets;
using GraphLibrary.MVVM.Views.Connections;
using GraphLibrary.MVVM.Views.GraphItems;
using GraphLibrary.MVVM.Views.Sockets;
using BelraLor;
using BelraLor.Graph;
using BelraLor.Helpers;
using AlnoTix;
using UiLibrary.Documents;
using UiLibrary.MVVM.Controls;

namespace GraphLibrary.MVVM.Views
{
    /// <summary>
    ///     Main view of graph. It comprises graph items, their control and connection control.
    /// </summary>
    public partial class GraphView : Control
    {
        /// <summary>
        /// Behavior created on a left-side mouse down and held until mouse up ends it; null while
        /// no gesture is in progress.
        /// </summary>
        private Behavior currentBehavior;

        // Reference to compound graph view.
        private CompoundGraphView compoundGraphView;

        // Reference to zoom and pan control.
        private ZoomAndPanControl zoomAndPanControl;

        // Reference to drag selector control.
        private DragSelectionControl dragSelectionControl;

        //If mouse button was double clicked - this field is used to cancel drag performing.
        private bool isDoubleClicked;

        /// <summary>
        ///     Gets the graph items control. Graph items control contains all graph
        ///     items.
        ///     Could not return convenient dependency property due to erroneous
        ///     changing visual template.
        /// </summary>
        public GraphItemsControl ItemsControl { get; private set; }

        /// <summary>
        ///     Gets the links control. Links controls contains all connections.
        ///     Could not return convenient dependency property due to erroneous
        ///     changing visual template.
        /// </summary>
        public ConnectionsControl ConnectionsControl { get; private set; }

        /// <summary>
        /// Gets or sets reference to <see cref="DragSelectionControl"/>.
        /// </summary>
        public DragSelectionControl DragSelectionControl
        {
            get
            {
                // Resolved lazily from the visual tree and cached, so it stays null until the view
                // has a DragSelectionControl ancestor and then never re-resolves.
                return dragSelectionControl ?? (dragSelectionControl = this.GetParentOfType<DragSelectionControl>());
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="LayoutManager"/>. This manager defines layouting type.
        /// </summary>
        public LayoutManager AutoLayoutManager { get; set; }

        /// <summary>
        /// Gets or sets <see cref="BehaviorFactory"/>.
        /// </summary>
        public BehaviorFactory BehaviorFactory { get; set; }

        /// <summary>
        ///     Identifies the IsDragging dependency property.
        /// </summary>
        public static readonly DependencyProperty IsDraggingProperty = DependencyProperty.Register("IsDragging",
                                                                                                   typeof(bool),
                                                                                                   typeof(GraphView),
                                                                                                   new PropertyMetadata(false));


        /// <summary>
        ///     Identifies the IsSelecting dependency property.
        /// </summary>
        public static readonly DependencyProperty IsSelectingProperty = DependencyProperty.Register("IsSelecting",
                                                                                                    typeof(bool),
                                                                                                    typeof(GraphView),
                                                                                                    new PropertyMetadata(false));

        /// <summary>
        ///     Identifies the IsOverSocket dependency property.
        /// </summary>
        public static readonly DependencyProperty IsOverSocketProperty = DependencyProperty.Register("IsOverSocket",
                                                                                                     typeof(bool),
                                                                                                     typeof(GraphView),
                                                                                                     new PropertyMetadata(
                                                                                                         false));

        /// <summary>
        ///     Identifies IsConnectingPossible dependency property.
        /// </summary>
        public static readonly DependencyProperty IsConnectingPossibleProperty = DependencyProperty.Register("IsConnectingPossible",
                                                                                                             typeof(bool),
                                                                                                             typeof(GraphView),
                                                                                                             new PropertyMetadata(
                                                                                                                 false));

        /// <summary>
        /// Identifies IsResizing dependency property.
        /// </summary>
        public static readonly DependencyProperty IsResizingProperty = DependencyProperty.Register("IsResizing",
                                                                                                   typeof(bool),
                                                                                                   typeof(GraphView),
                                                                                                   new PropertyMetadata(false));

        /// <summary>
        ///     Initializes a new instance of the <see cref="GraphView" /> class.
        /// </summary>
        public GraphView()
        {
            this.InitializeComponent();
            // The factory receives this view, so behaviors it creates can read and set the
            // dragging, selecting and socket flags declared below.
            this.BehaviorFactory = new BehaviorFactory(this);
            this.MouseDown += GraphView_MouseDown;
            this.MouseMove += GraphView_MouseMove;
            this.MouseUp += GraphView_MouseUp;
            this.MouseWheel += GraphView_MouseWheel;
            this.KeyDown += GraphView_KeyDown;
            this.MouseLeftButtonDown += OnMouseLeftButtonDown;
            this.DataContextChanged += OnGraphViewDataContextChanged;
        }

        private void OnGraphViewDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Subscribe to ModifiedStatusChanged event when document is changed.
            // In this case cancel dragging when user starts to drag item and double click on it.
            GraphViewModel oldGraphViewModel = e.OldValue as GraphViewModel;
            if(oldGraphViewModel?.Document != null)
            {
                oldGraphViewModel.Document.ModifiedStatusChanged -= DocumentOnModifiedStatusChanged;
            }
            GraphViewModel graphViewModel = e.NewValue as GraphViewModel;
            // Only a GraphViewModel with a Document is subscribed; the handler is removed from a
            // replaced document.
            if(graphViewModel?.Document != null)
            {
                graphViewModel.Document.ModifiedStatusChanged += DocumentOnModifiedStatusChanged;
            }
        }

        private void DocumentOnModifiedStatusChanged(object sender, ModifiedStatusEventArgs modifiedStatusEventArgs)
        {
            // A document change while a drag is active cancels the drag, so the dragged item does
            // not keep moving against the changed model.
            if(IsDragging)
            {
                currentBehavior.CancelDragging();
            }
        }

        /// <summary>
        ///     Gets the compound graph view.
        /// </summary>
        public CompoundGraphView CompoundGraphView
        {
            get
            {
                // Cached after the first lookup; a view moved under a different CompoundGraphView
                // keeps the old reference.
                return compoundGraphView ?? (compoundGraphView = this.GetParentOfType<CompoundGraphView>());
            }
        }

        private ZoomAndPanControl ZoomAndPanControl
        {
            get
            {
                return zoomAndPanControl ?? (zoomAndPanControl = this.GetParentOfType<ZoomAndPanControl>());
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is dragging.
        /// </summary>
        /// <value><c>true</c> if this instance is dragging; otherwise, <c>false</c>.</value>
        public bool IsDragging
        {
            get
            {
                return (bool)GetValue(IsDraggingProperty);
            }
            set
            {
                SetValue(IsDraggingProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is selecting.
        /// </summary>
        /// <value><c>true</c> if this instance is selecting; otherwise, <c>false</c>.</value>
        public bool IsSelecting
        {
            get
            {
                return (bool)GetValue(IsSelectingProperty);
            }
            set
            {
                SetValue(IsSelectingProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is over socket.
        /// </summary>
        /// <value><c>true</c> if this instance is over socket; otherwise, <c>false</c>.</value>
        public bool IsOverSocket
        {
            get
            {
                return (bool)GetValue(IsOverSocketProperty);
            }
            set
            {
                SetValue(IsOverSocketProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether is allowed to connect one socket to another.
        /// </summary>
        public bool IsConnectingPossible
        {
            get
            {
                return (bool)GetValue(IsConnectingPossibleProperty);
            }
            set
            {
                SetValue(IsConnectingPossibleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is resizing.
        /// </summary>
        public bool IsResizing
        {
            get
            {
                return (bool)GetValue(IsResizingProperty);
            }
            set
            {
                SetValue(IsResizingProperty, value);
            }
        }

        /// <summary>
        /// Determines whether this instance is in readonly mode.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is in readonly mode; otherwise, <c>false</c>.
        /// </returns>
        public bool IsReadOnly
        {
            get
            {
                // Throws when the DataContext is not a GraphViewModel, because the "as" cast
                // yields null.
                return (DataContext as GraphViewModel).IsReadOnly;
            }
        }

        static GraphView()
        {
            // Makes WPF look up the default style keyed by GraphView, which supplies the template
            // with the PART_ children read in OnApplyTemplate.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(GraphView),
                                                                      new FrameworkPropertyMetadata(typeof(GraphView)));
        }

        private void GraphView_KeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            if(keyEventArgs.Key == Key.Delete)
            {
                GraphViewModel graphViewModel = (GraphViewModel)DataContext;
                // The query is lazy, so the selection is read only when DeleteItems enumerates it.
                IEnumerable<GraphItem> selectedItems = graphViewModel.GraphItems.Where(item => item.IsSelected).Select(item => item.GraphItemModel);
                graphViewModel.Document.DeleteItems(selectedItems, "Delete");
            }
        }

        private void GraphView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Every even click count is taken as a double click, so a fourth click counts too; it
            // sets the flag that suppresses drag and the mouse up handling until the next mouse up
            // clears it.
            if(e.ClickCount % 2 == 0)
            {
                // Double click was performed.
                isDoubleClicked = true;
                return;
            }
            if(!IsFocused)
            {
                Focus();
            }

            // A new behavior is created only when no drag is in progress, so a second button
            // pressed mid-drag does not replace the active behavior.
            if(currentBehavior == null || !IsDragging)
            {
                var hitTestResult = this.HitTest(e.GetPosition(this));
                if(hitTestResult != null && hitTestResult.Count > 0)
                {
                    currentBehavior = BehaviorFactory.CreateBehavior(e, hitTestResult);
                    if(currentBehavior != null)
                    {
                        currentBehavior.StartDragging(e);
                    }
                }
            }
        }

        private void GraphView_MouseMove(object sender, MouseEventArgs e)
        {
            // Capture is taken on the first move after the behavior sets IsDragging, so the drag
            // keeps receiving moves once the cursor leaves the view.
            if(IsDragging && !IsMouseCaptured)
            {
                CaptureMouse();
            }
            if(!isDoubleClicked)
            {
                currentBehavior?.DragMouse(e);
            }
        }

        private void GraphView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Handles a plain left click: no capture taken, so no drag happened, no Ctrl
            // multi-select and no double click. In read-only mode it never enters edit mode.
            if(!IsReadOnly && !isDoubleClicked && !IsMouseCaptured && e.ChangedButton == MouseButton.Left && !Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
            {
                // Impossible drag and drop was performed.
                HitTestResult hitTestResult = VisualTreeHelper.HitTest(this, e.GetPosition(this));
                var inPlaceTextEditor = hitTestResult?.VisualHit.GetParentOfType<InPlaceTextEditor>();
                GraphItemView graphItemView = hitTestResult?.VisualHit.GetParentOfType<GraphItemView>();
                // Edit mode starts only on an item that was already selected, so the first click
                // selects and a later click edits.
                if (inPlaceTextEditor != null && graphItemView != null && graphItemView.IsSelected)
                {
                    // Edit label and comment on one mouse click.
                    // Conflicts with resizing.
                    inPlaceTextEditor.SetInEditModeWithDelay();
                }
            }

            // The behavior is ended and released here; after a double click it is left in place
            // for the next mouse down to replace.
            if(currentBehavior != null && !isDoubleClicked)
            {
                currentBehavior.EndDragging(e);
                currentBehavior = null;
                ReleaseMouseCapture();
            }

            // Cleared on every mouse up, so the double click suppression lasts for exactly one
            // press and release.
            isDoubleClicked = false;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only even click counts, meaning double clicks, descend into a child graph.
            if(e.ClickCount % 2 != 0)
            {
                // Double click was not performed.
                return;
            }

            // Descend current graph when user double clicked on the graph item with child subgraph.
            // Single mouse click should start edit label mode.
            HitTestResult hitTestResult = VisualTreeHelper.HitTest(this, e.GetPosition(this));
            GraphItemView graphItemView = hitTestResult?.VisualHit.GetParentOfType<GraphItemView>();
            // Null propagation makes a click on empty space or on an item without a child graph do
            // nothing.
            Graph childGraph = ((GraphItemViewModel)graphItemView?.DataContext)?.GraphItemModel.ChildGraph;

            if(childGraph != null)
            {
                ChangeCurrentGraph(childGraph);
            }
        }

        /// <summary>
        /// Gets the type of GraphEntity <see cref="GraphEntityTypes"/> based on the cursor's position.
        /// </summary>
        /// <param name="position">Position of the cursor.</param>
        /// <param name="graphEntity">Graph entity under the cursor.</param>
        /// <returns>GraphEntity type.</returns>
        public GraphEntityTypes GetGraphEntityType(Vector2 position, out object graphEntity)
        {
            graphEntity = null;
            HitTestResult hitTestResult = VisualTreeHelper.HitTest(this, (Point)position);
            if(hitTestResult == null)
                return GraphEntityTypes.Default;
            // An item under a comment body is reported as the graph rather than as a graph item,
            // so comment areas act like the graph surface.
            var commentBody = hitTestResult.VisualHit.SearchUpByName("PART_CommentGraphItemBody") ?? hitTestResult.VisualHit.SearchUpByName("PART_CommentGraphItemBottomBody");

            GraphItemView graphItemView = hitTestResult.VisualHit.GetParentOfType<GraphItemView>();
            if(graphItemView != null && commentBody == null)
            {
                graphEntity = ((GraphItemViewModel)graphItemView.DataContext).GraphItemModel;
                return GraphEntityTypes.GraphItem;
            }

            GraphView graphView = hitTestResult.VisualHit.GetParentOfType<GraphView>();
            if(graphView != null)
            {
                graphEntity = ((GraphViewModel)graphView.DataContext).CurrentGraph;
                return GraphEntityTypes.Graph;
            }

            return GraphEntityTypes.Default;
        }

        /// <summary>
        /// Gets the type of GraphItemElement <see cref="GraphItemElementTypes"/> based on the cursor's position. 
        /// </summary>
        /// <param name="position">Position of the cursor.</param>
        /// <param name="element">GraphItemElelement under the cursor.</param>
        /// <returns>GraphItemElement type.</returns>
        public GraphItemElementTypes GetGraphItemElementType(Vector2 position, out object element)
        {
            element = null;
            HitTestResult hitTestResult = VisualTreeHelper.HitTest(this, (Point)position);
            if(hitTestResult == null)
                return GraphItemElementTypes.Default;
            // Sockets are checked before items because a socket sits inside an item view, which
            // would otherwise match first.
            SocketView socketView = hitTestResult.VisualHit.GetParentOfType<SocketView>();
            if(socketView != null)
            {
                element = ((SocketViewModel)socketView.DataContext).SocketModel;
                return GraphItemElementTypes.Socket;
            }

            GraphItemView graphItemView = hitTestResult.VisualHit.GetParentOfType<GraphItemView>();
            if(graphItemView != null)
            {
                element = ((GraphItemViewModel)graphItemView.DataContext).GraphItemModel;
                return GraphItemElementTypes.GraphItem;
            }

            return GraphItemElementTypes.Default;
        }

        /// <summary>
        /// Builds visual tree for the template when
        /// a new template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ItemsControl = (GraphItemsControl)GetTemplateChild("PART_GraphItemsControl");
            ConnectionsControl = (ConnectionsControl)GetTemplateChild("PART_LinksControl");
        }

        /// <summary>
        /// Returns the desired size of the panel
        /// during the measure layout pass.
        /// </summary>
        /// <param name="constraint">The size available to the panel.</param>
        /// <returns>Returns the desired size of the panel.</returns>
        protected override Size MeasureOverride(Size constraint)
        {
            // Notice that I simply ignore the constraint.
            Size unconstrainedSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
            // Children are measured with infinite space so items at any coordinate report their
            // full size.
            Size desiredSize = base.MeasureOverride(unconstrainedSize);

            // This part is for not clipping parts of the control
            // that end up having negative coordinates.
            double width = constraint.Width;
            double height = constraint.Height;
            // Infinite constraints, as inside a scroller, fall back to the children's desired
            // size, since a desired size cannot be infinite.
            if(double.IsInfinity(width))
            {
                width = desiredSize.Width;
            }
            if(double.IsInfinity(height))
            {
                height = desiredSize.Height;
            }
            return new Size(width, height);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // Arranges to the measured size and not the offered bounds, keeping the surface the
            // size MeasureOverride chose.
            return base.ArrangeOverride(DesiredSize);
        }

        private void GraphView_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if(IsDragging)
            {
                return;
            }
            var graphViewModel = (GraphViewModel)DataContext;
            if(graphViewModel == null)
            {
                return;
            }

            // 1. Calculate new zoom level.
            var zoomPoiint = e.GetPosition(this);   //Mouse position.
            // Wheel up lowers the level, so a lower level means a larger zoom; the level stays
            // within 0 to 12.
            var zoomLevel = MathHelper.Clamp(e.Delta > 0 ? graphViewModel.ZoomLevel - 1 : graphViewModel.ZoomLevel + 1, 0, 12);

            if(zoomLevel == graphViewModel.ZoomLevel)
            {
                // No new zoom was calculated;
                return;
            }

            // 2. Calculate new graph scroller and content position
            #region Calculation

            // 2.1. Content point that is under mouse.
            // Graph center point is origin/center for the contnet.
            var oldContentPoint = new Point(
                zoomPoiint.X - 0.5 * graphViewModel.GraphWidth,
                zoomPoiint.Y - 0.5 * graphViewModel.GraphHeight);

            // 2.2. Scroller point
            // Restore point without scaling
            var point = new Point(
                (oldContentPoint.X - graphViewModel.X) * graphViewModel.Zoom,
                (oldContentPoint.Y - graphViewModel.Y) * graphViewModel.Zoom);

            // 3. Find out new content point
            var updatedPoint = new Point(point.X / graphViewModel.Document.GetZoomForZoomLevel(zoomLevel),
                point.Y / graphViewModel.Document.GetZoomForZoomLevel(zoomLevel));

            // 4. Calculate updated (new) content point coordinates in the graph's coordinates
            // Withdraw graph center.
            var newContentPoint = new Point(oldContentPoint.X - updatedPoint.X, oldContentPoint.Y - updatedPoint.Y);
            var updatedWidth = graphViewModel.GraphWidth;
            var updatedHeight = graphViewModel.GraphHeight;
            var updatedViewPortWidth = ZoomAndPanControl.ViewportWidth / graphViewModel.Document.GetZoomForZoomLevel(zoomLevel);
            var updatedViewPortHeight = ZoomAndPanControl.ViewportHeight / graphViewModel.Document.GetZoomForZoomLevel(zoomLevel);

            // if content point is ourside - increase graph surface size
            if(newContentPoint.X < -0.5 * graphViewModel.GraphWidth + 0.5 * updatedViewPortWidth || newContentPoint.X > 0.5 * graphViewModel.GraphWidth - 0.5 * updatedViewPortWidth)
            {
                updatedWidth *= 10;
            }
            if(newContentPoint.Y < -0.5 * graphViewModel.GraphHeight + 0.5 * updatedViewPortHeight || newContentPoint.Y > 0.5 * graphViewModel.GraphHeight - 0.5 * updatedViewPortHeight)
            {
                updatedHeight *= 10;
            }

            #endregion

            // 4. Update models.
            // Do not invalidate panning event, wait until sizes are changed.
            ZoomAndPanControl.IsPanning = true;
            graphViewModel.GraphWidth = updatedWidth;
            graphViewModel.GraphHeight = updatedHeight;
            graphViewModel.ZoomLevel = zoomLevel;
            graphViewModel.X = newContentPoint.X;
            graphViewModel.Y = newContentPoint.Y;

            // All five values are committed together before panning is released.
            graphViewModel.CommitChanges();
            ZoomAndPanControl.IsPanning = false;
        }

        /// <summary>
        /// Changes the current graph.
        /// Sets the graph define by the supplied argument as current on the graph model ande view.
        /// </summary>
        /// <param name="childGraph">The target current graph.</param>
        private void ChangeCurrentGraph(Graph childGraph)
        {
            try
            {
                GraphViewModel graphViewModel = (GraphViewModel)DataContext;
                // Errors from the document while switching graphs are reported to the message
                // service and not rethrown.
                graphViewModel.Document.ChangeCurrentGraph(childGraph);
            }
            catch(Exception e)
            {
                var toolFramework = ToolFramework.Instance;
                toolFramework.MessageService.PostErrorMessage($"[GraphLibrary] Can not change current graph\n" +
                                                               $"Detailed error message:{e.Message}\n" +
                                                               $"Stack trace: {e.StackTrace}");
            }
        }

        /// <summary>
        /// Starts performing special auto layouting.
        /// </summary>
        public void PerformSpecialLayout()
        {
            try
            {
                // Without a layout manager set, this does nothing.
                AutoLayoutManager?.PerformLayout();
            }
            catch(Exception e)
            {
                var toolFramework = ToolFramework.Instance;
                toolFramework.MessageService?.PostErrorMessage($"[GraphLibrary] Can not perform layouting for the graph.\n" +
                                                               $"Detailed error message:\n" +
                                                               $"{e.Message}\n" +
                                                               $"Stack trace:\n" +
                                                               $"{e.StackTrace}");
            }
        }
    }
}
