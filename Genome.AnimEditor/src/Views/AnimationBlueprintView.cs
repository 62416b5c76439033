/*
 * Hosts an animation blueprint document in a graph editor window, with a toolbar holding save,
 * compile and save-and-compile buttons. It also handles drag-and-drop, right-click menus, released
 * connections and paste on the inner graph view. ManualInit builds the toolbar, subscribes to the
 * document's modified-status event and then wires the graph view handlers, and Dispose removes
 * those same subscriptions. Every popup opened here sets isContextMenuActive and clears it when
 * closed; that flag blocks a second right-click menu and swallows mouse-wheel input while a popup
 * is up. Compilation goes through AnimationBlueprintManager, and only when no errors come back is
 * the running blueprint instance reloaded from the compiled file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Genome.AnimEditor.Documents;
using BelraLor;
using UiLibrary;
using UiLibrary.Documents;
using System.Windows.Forms;
using Genome.AnimEditor.Menus;
using Genome.DataModel.AnimGraph.Nodes.Blends;
using Genome.AnimEditor.MVVM.Views.StateMachine;
using Genome.DataModel;
using DortaLor;
using AlnoTix;
using Genome.DataModel.CommonGraph.Nodes.Variables;
using Genome.DataModel.EventGraph.Nodes;
using Genome.DataModel.Variables;
using BelraLor.Graph;
using BelraLor.Helpers;
using UiLibrary.Styles;
using AnimationBlueprint = Genome.AnimEditor.Properties.Resources;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using GraphView = GraphLibrary.MVVM.Views.GraphView;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;

namespace Genome.AnimEditor.Views
{
  public sealed class AnimationBlueprintView : BaseAnimationBlueprintView
  {
    private ToolStrip toolStrip;
    private ToolStripButton buttonSave;
    private ToolStripButton buttonCompile;
    private ToolStripButton buttonSaveAndCompile;
    /// <summary>
    /// True while one of the popups opened by this view is showing. It is set after Show and
    /// cleared by each menu's Closed handler, and read by the right-click and mouse-wheel handlers.
    /// </summary>
    private bool isContextMenuActive;
    /// <summary>
    /// Size handed to FindAppropriateRectangleForWindow for the library and released-connection
    /// menus, which are bounded through MaxBounds rather than by their own Size.
    /// </summary>
    private readonly Size contextMenuSize = new Size(400, 400);

    /// <summary>
    /// ManualInit runs last because it subscribes to WorkingDocument and the graph view, both of
    /// which come from the base constructor.
    /// </summary>
    public AnimationBlueprintView(Document document)
      : base(document)
    {
      InitializeComponent();
      InitColorTheme();
      ManualInit();
    }

    /// <summary>
    /// Hides the base property with an as-cast, so it yields null if the document is not an
    /// AnimationBlueprintDocument; every member here dereferences it without a check.
    /// </summary>
    private new AnimationBlueprintDocument WorkingDocument
    {
      get { return base.WorkingDocument as AnimationBlueprintDocument; }
    }

    #region Public Methods
    /// <summary>
    /// Detaches exactly the handlers attached in ManualInit and InitializeGraphView, so the graph
    /// view, buttons and document stop holding references to this view after disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        CompoundGraphViewHost.CompoundGraphView.GraphView.PreviewMouseWheel -= GraphViewOnPreviewMouseWheel;
        CompoundGraphViewHost.CompoundGraphView.GraphView.MouseUp -= GraphViewOnMouseUp;
        CompoundGraphViewHost.CompoundGraphView.GraphView.Drop -= GraphViewOnDrop;
        CompoundGraphViewHost.CompoundGraphView.GraphView.DragOver -= GraphViewOnDragOver;
        WorkingDocument.ModifiedStatusChanged -= WorkingDocumentOnModifiedStatusChanged;
        buttonSave.Click -= OnSave;
        buttonSaveAndCompile.Click -= OnSaveAndCompile;
        buttonCompile.Click -= OnCompile;
      }
      base.Dispose(disposing);
    }

    private void InitColorTheme()
    {
      BackColor = StyleManager.CurrentStyle.SubWindowSplitterColor;
      Icon = UiLibrary.Properties.Resources.TransparentIcon;
    }

    private void ManualInit()
    {
      toolStrip = new ToolStrip
      {
        GripStyle = ToolStripGripStyle.Hidden,
        Renderer = DarkThemeRenderer.Instance
      };
      buttonSave = new ToolStripButton
      {
        ToolTipText = "Save blueprint",
        Image = AnimationBlueprint.save
      };
      buttonSave.Click += OnSave;
      buttonCompile = new ToolStripButton
      {
        ToolTipText = "Compile blueprint",
        Image = AnimationBlueprint.compile
      };
      buttonCompile.Click += OnCompile;
      buttonSaveAndCompile = new ToolStripButton
      {
        ToolTipText = "Save and compile blueprint",
        Image = AnimationBlueprint.SaveAndCompile
      };
      buttonSaveAndCompile.Click += OnSaveAndCompile;
      toolStrip.Items.Add(buttonSave);
      toolStrip.Items.Add(buttonCompile);
      toolStrip.Items.Add(buttonSaveAndCompile);

      Controls.Add(toolStrip);
      // Clicking the strip itself moves keyboard focus onto it.
      toolStrip.Click += (sender, args) => toolStrip.Focus();

      // From here on the buttons follow the document's modified state; the direct call below sets
      // their initial state.
      WorkingDocument.ModifiedStatusChanged += WorkingDocumentOnModifiedStatusChanged;
      SetToolStripButtonsStatuses();

      InitializeGraphView();
    }
    

    /// <summary>
    /// Compiles the blueprint and reports results through the framework message service, when one
    /// is present. A modified document is first written to a temp file and compiled from there, so
    /// unsaved edits can be compiled; an unmodified one is compiled from its saved file. Warnings
    /// are posted before errors. Any exception is caught and posted with its stack trace instead of
    /// reaching the button handler.
    /// </summary>
    public void Compile()
    {
      try
      {
        List<string> compilationErrors = new List<string>();
        List<string> compilationWarnings = new List<string>();
        // tempPath holds whichever file was compiled: the temp file for unsaved edits, otherwise
        // the document's own FileName.
        string tempPath = WorkingDocument.IsModified
          ? CompileTempBlueprint(compilationErrors, compilationWarnings)
          : CompileSavedBlueprint(compilationErrors, compilationWarnings);

        foreach (string compilationWarning in compilationWarnings)
        {
          ToolFramework.Instance.MessageService?.PostWarningMessage(
            $"[Genome] Compilation warning. Detailed message: {compilationWarning}");
        }

        foreach (string compilationError in compilationErrors)
        {
          ToolFramework.Instance.MessageService?.PostErrorMessage(
            $"[Genome] Compilation error. Detailed message: {compilationError}");
        }

        // A compile that reported errors leaves the running instance untouched.
        if (compilationErrors.Count == 0)
        {
          WorkingDocument.AnimationBlueprintInstance.LoadFromSourceFile(tempPath);
        }
      }
      catch (Exception e)
      {
        ToolFramework.Instance.MessageService?.PostErrorMessage(
          $"[Genome] Compilation error. Detailed message:\n{e.Message}\n\nStack trace:\n{e.StackTrace}");
      }
    }

    /// <summary>
    /// Compile runs only when SaveDocument reports success, so a failed or cancelled save skips it.
    /// </summary>
    public void SaveAndCompile()
    {
      if (WorkingDocument.Manager.SaveDocument(WorkingDocument))
      {
        Compile();
      }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Differs from CompileTempBlueprint only in the path used and in passing false instead of true
    /// to the manager.
    /// </summary>
    private string CompileSavedBlueprint(List<string> compilationErrors, List<string> compilationWarnings)
    {
      AnimationBlueprintManager.Instance.Compile(WorkingDocument.FileName, false, compilationErrors,
        compilationWarnings);
      return WorkingDocument.FileName;
    }

    /// <summary>
    /// The in-memory blueprint must be written out before compiling so the compiler sees the
    /// unsaved edits.
    /// </summary>
    private string CompileTempBlueprint(List<string> compilationErrors, List<string> compilationWarnings)
    {
      WorkingDocument.SaveBlueprintToTempFile();
      AnimationBlueprintManager.Instance.Compile(WorkingDocument.TempFileName, true, compilationErrors,
        compilationWarnings);
      return WorkingDocument.TempFileName;
    }

    /// <summary>
    /// Unlike SaveAndCompile, the result of the save is not checked.
    /// </summary>
    void OnSave(object sender, EventArgs eventArgs)
    {
      WorkingDocument.Manager.SaveDocument(WorkingDocument);
    }

    void OnCompile(object sender, EventArgs eventArgs)
    {
      Compile();
    }

    void OnSaveAndCompile(object sender, EventArgs eventArgs)
    {
      SaveAndCompile();
    }

    /// <summary>
    /// Save is enabled when there are unsaved changes or the file name is not valid;
    /// Save-and-compile needs both changes and a valid file name; Compile is always on. For
    /// example, an unmodified document without a valid name gets Save on and Save-and-compile off.
    /// </summary>
    void SetToolStripButtonsStatuses()
    {
      buttonSave.Enabled = WorkingDocument.IsModified || !WorkingDocument.HasValidFileName;
      buttonCompile.Enabled = true;
      buttonSaveAndCompile.Enabled = WorkingDocument.IsModified && WorkingDocument.HasValidFileName;
    }

    void WorkingDocumentOnModifiedStatusChanged(object o, ModifiedStatusEventArgs modifiedStatusEventArgs)
    {
      SetToolStripButtonsStatuses();
    }

    /// <summary>
    /// Accepts a drag only when the node it would create is allowed in the current graph context;
    /// Effects start at None and become Copy only on a match. A GraphItemDescriptor payload is
    /// checked by its own GraphItemType. A Guid payload, which Drop treats as a variable id, is
    /// checked as a GetNode, so a variable drag is accepted wherever get-nodes are allowed.
    /// </summary>
    void GraphViewOnDragOver(object sender, DragEventArgs dragEventArgs)
    {
      dragEventArgs.Effects = DragDropEffects.None;
      if (dragEventArgs.Data.GetDataPresent(typeof(GraphItemDescriptor)) ||
          dragEventArgs.Data.GetDataPresent(typeof(Guid)))
      {
        GraphItemDescriptor graphItemDescriptor =
          dragEventArgs.Data.GetData(typeof(GraphItemDescriptor)) as GraphItemDescriptor;
        if (graphItemDescriptor != null)
        {
          GraphTypes currentContext = WorkingDocument.AnimationBlueprint.CurrentContext.Type;
          if (GraphItemDescriptorFactory
            .GetApplicableContextsForGraphItem(graphItemDescriptor.GraphItemType).Contains(currentContext))
          {
            dragEventArgs.Effects = DragDropEffects.Copy;
            dragEventArgs.Handled = true;
          }
        }
        else
        {
          GraphTypes currentContext = WorkingDocument.AnimationBlueprint.CurrentContext.Type;
          if (GraphItemDescriptorFactory
            .GetApplicableContextsForGraphItem(typeof(GetNode)).Contains(currentContext))
          {
            dragEventArgs.Effects = DragDropEffects.Copy;
            dragEventArgs.Handled = true;
          }
        }
      }
    }

    /// <summary>
    /// Repeats the DragOver checks and creates the node at the drop point in GraphView coordinates.
    /// A Guid payload is looked up among the blueprint's own variables first, then the global ones;
    /// an id found in neither adds nothing.
    /// </summary>
    void GraphViewOnDrop(object sender, DragEventArgs dragEventArgs)
    {
      if (dragEventArgs.Data.GetDataPresent(typeof(GraphItemDescriptor)) ||
          dragEventArgs.Data.GetDataPresent(typeof(Guid)))
      {
        Point graphPosition = dragEventArgs.GetPosition(CompoundGraphViewHost.CompoundGraphView.GraphView);
        GraphItemDescriptor graphItemDescriptor =
          dragEventArgs.Data.GetData(typeof(GraphItemDescriptor)) as GraphItemDescriptor;
        if (graphItemDescriptor == null)
        {
          Guid variableId = (Guid) dragEventArgs.Data.GetData(typeof(Guid));
          Variable variable =
            WorkingDocument.AnimationBlueprint.Variables.Variables.Find(item => item.Id == variableId) ??
            GlobalVariablesManager.Instance.Variables.Variables.Find(item => item.Id == variableId);
          if (variable != null)
          {
            //We have to manually find right variable node. We cannot bind variable to the node until drop ended.
            if (WorkingDocument.AnimationBlueprint.CurrentContext.Type == GraphTypes.EventGraph &&
                !variable.IsExternal)
            {
              CreateVariableNodeContextMenu(variable, dragEventArgs);
            }
            else
            {
              graphItemDescriptor = GraphItemDescriptorFactory.GetDescriptorForVariable(variable, false);
            }
          }
        }

        // The node is added only when its type applies to the current context. Focus then returns
        // to the graph view so keyboard input reaches it.
        if (graphItemDescriptor != null)
        {
          GraphTypes currentContext = WorkingDocument.AnimationBlueprint.CurrentContext.Type;
          if (GraphItemDescriptorFactory.GetApplicableContextsForGraphItem(graphItemDescriptor.GraphItemType)
            .Contains(currentContext))
          {
            WorkingDocument.AddNewNode(graphItemDescriptor, graphPosition);
            dragEventArgs.Handled = true;
            SetFocusOnGraphView();
          }
        }
      }
    }

    /// <summary>
    /// Opens a menu for choosing the variable node at the drop point. gridPosition, relative to the
    /// inner GraphView, is handed to the menu for placing the node. The position relative to
    /// CompoundGraphView, offset by the host's Location and passed through PointToScreen, places
    /// the window on screen. On close, the active flag is cleared and focus returns to the graph
    /// view.
    /// </summary>
    void CreateVariableNodeContextMenu(Variable variable, DragEventArgs dragEventArgs)
    {
      Point graphPosition =
        dragEventArgs.GetPosition(CompoundGraphViewHost.CompoundGraphView);
      Point gridPosition =
        dragEventArgs.GetPosition(CompoundGraphViewHost.CompoundGraphView.GraphView);
      System.Drawing.Point screenPosition = PointToScreen(CompoundGraphViewHost.Location + new Size((int) graphPosition.X, (int) graphPosition.Y));
      CreateVariableNodeContextMenu contextMenu = new CreateVariableNodeContextMenu(WorkingDocument, variable, gridPosition);
      contextMenu.Closed += (sender, args) =>
      {
        isContextMenuActive = false;
        SetFocusOnGraphView();
      };
      // The rectangle is fitted to the menu's own size at that screen point, and only its Location
      // is used.
      System.Drawing.Rectangle drawingRectangle =
        DrawingHelper.FindAppropriateRectangleForWindow(screenPosition, contextMenu.Size);
      contextMenu.Show(drawingRectangle.Location);
      contextMenu.Focus();
      contextMenu.BringToFront();
      isContextMenuActive = true;
    }

    /// <summary>
    /// Right-clicks are always marked handled, but open a menu only when no popup is active and the
    /// pointer is over the graph view. The hit-tested entity chooses the menu: empty canvas gets
    /// the node library, and a selected node gets a node or socket menu depending on which element
    /// was hit. Unselected nodes and any other hit get nothing.
    /// </summary>
    void GraphViewOnMouseUp(object sender, MouseButtonEventArgs mouseButtonEventArgs)
    {
      GraphView graphView = CompoundGraphViewHost.CompoundGraphView.GraphView;
      if (mouseButtonEventArgs.ChangedButton == MouseButton.Right)
      {
        mouseButtonEventArgs.Handled = true;
        if (isContextMenuActive || !graphView.IsMouseOver)
          return;

        // The screen position is built from the compound view position plus the host's Location,
        // while graphViewPosition stays in GraphView coordinates for hit-testing and node
        // placement.
        Point gridPosition = mouseButtonEventArgs.GetPosition(CompoundGraphViewHost.CompoundGraphView);
        System.Drawing.Point screenPosition = PointToScreen(CompoundGraphViewHost.Location + new Size((int) gridPosition.X, (int) gridPosition.Y));
        Point graphViewPosition = mouseButtonEventArgs.GetPosition(graphView);

        object pickedItem;
        switch (graphView.GetGraphEntityType(graphViewPosition, out pickedItem))
        {
          case GraphEntityTypes.GraphView:
            CreateNewLibraryContextMenu(screenPosition, graphViewPosition);
            break;
          case GraphEntityTypes.GraphItem:
            GraphItem graphItem = (GraphItem) pickedItem;
            if (graphItem.Selected) //ContextMenu must be called only for selected items
            {
              object pickedGraphElement;
              switch (graphView.GetGraphItemElementType(graphViewPosition, out pickedGraphElement))
              {
                case GraphItemElementTypes.GraphItem:
                  CreateNewGraphItemContextMenu(screenPosition, graphItem);
                  break;
                case GraphItemElementTypes.Socket:
                  CreateNewSocketContextMenu(screenPosition, (Socket) pickedGraphElement);
                  break;
              }
            }
            break;
        }
      }
    }

    /// <summary>
    /// Clicking a library entry adds that item as a node at graphPosition and closes the menu, and
    /// the menu's Closed handler then clears the active flag.
    /// </summary>
    void CreateNewLibraryContextMenu(System.Drawing.Point screenPosition, Vector2 graphPosition)
    {
      LibraryContextMenu contextMenu = new LibraryContextMenu(WorkingDocument)
      {
        MaxBounds =
          DrawingHelper.FindAppropriateRectangleForWindow(screenPosition, contextMenuSize)
      };
      contextMenu.Closed += (sender, args) => isContextMenuActive = false;
      contextMenu.Library.LibraryItemClicked += (sender, args) =>
      {
        WorkingDocument.AddNewNode(args.ClickedItem, graphPosition);
        contextMenu.Close();
      };
      contextMenu.Show();
      contextMenu.Focus();
      contextMenu.BringToFront();
      isContextMenuActive = true;
    }

    /// <summary>
    /// Unlike the library menu, this menu is placed using its own Size rather than contextMenuSize.
    /// </summary>
    void CreateNewGraphItemContextMenu(System.Drawing.Point screenPosition, GraphItem graphItem)
    {
      BaseNodeContextMenu contextMenu = CreateNodeContextMenu(graphItem);

      contextMenu.Bounds = DrawingHelper.FindAppropriateRectangleForWindow(screenPosition, contextMenu.Size);
      contextMenu.Closed += (sender, args) => isContextMenuActive = false;
      contextMenu.Show();
      contextMenu.Focus();
      contextMenu.BringToFront();
      isContextMenuActive = true;
    }

    /// <summary>
    /// The first matching node type wins, and any other node gets the generic NodeContextMenu.
    /// </summary>
    private BaseNodeContextMenu CreateNodeContextMenu(GraphItem graphItem)
    {
      BaseNodeContextMenu contextMenu;
      if (graphItem is BlendPosesByIntNode)
      {
        contextMenu = new BlendPosesByIntNodeContextMenu(WorkingDocument, graphItem);
      }
      else if (graphItem is LayeredBlendPerBoneNode)
      {
        contextMenu = new LayeredBlendPosePerBoneNodeContextMenu(WorkingDocument, graphItem);
      }
      else if (graphItem is SequenceNode)
      {
        contextMenu = new SequenceNodeContextMenu(WorkingDocument, graphItem);
      }
      else
      {
        contextMenu = new NodeContextMenu(WorkingDocument, graphItem);
      }
      return contextMenu;
    }

    /// <summary>
    /// Handles a dragged connection that was released by reading the current mouse position and
    /// opening a menu there. It returns true in all cases.
    /// </summary>
    public override bool ReleaseConnection(Connection connection)
    {
      GraphView graphView = CompoundGraphViewHost.CompoundGraphView.GraphView;
      Point gridPosition = Mouse.GetPosition(CompoundGraphViewHost.CompoundGraphView);
      System.Drawing.Point screenPosition = PointToScreen(CompoundGraphViewHost.Location + new Size((int) gridPosition.X, (int) gridPosition.Y));
      Point graphViewPosition = Mouse.GetPosition(graphView);
      CreateNewConnectionLibraryContextMenu(screenPosition, graphViewPosition, connection);
      return true;
    }

    /// <summary>
    /// Uses the same bounding and active-flag handling as CreateNewLibraryContextMenu, but the menu
    /// also receives the released connection.
    /// </summary>
    private void CreateNewConnectionLibraryContextMenu(System.Drawing.Point screenPosition, Vector2 graphPosition, Connection connection)
    {
      ReleaseConnectionContextMenu contextMenu = new ReleaseConnectionContextMenu(WorkingDocument, graphPosition, connection)
      {
        MaxBounds = DrawingHelper.FindAppropriateRectangleForWindow(screenPosition, contextMenuSize)
      };
      contextMenu.Closed += (sender, args) => isContextMenuActive = false;
      contextMenu.Show();
      contextMenu.Focus();
      contextMenu.BringToFront();
      isContextMenuActive = true;
    }

    /// <summary>
    /// Gathers the connections that touch the socket at either end; the menus receive only whether
    /// any exist.
    /// </summary>
    void CreateNewSocketContextMenu(System.Drawing.Point screenPosition, Socket socket)
    {
      var connections = WorkingDocument.CurrentGraph.Connections.Connections.Where(
        con => (con.Begin == socket) || (con.End == socket));
      BaseSocketContextMenu contextMenu = CreateSocketContextMenu(socket, connections);
      contextMenu.Closed += (sender, args) => isContextMenuActive = false;
      System.Drawing.Rectangle drawingRectangle =
        DrawingHelper.FindAppropriateRectangleForWindow(screenPosition, contextMenu.Size);
      contextMenu.Show(drawingRectangle.Location);
      contextMenu.Focus();
      contextMenu.BringToFront();
      isContextMenuActive = true;
    }

    /// <summary>
    /// Uses the same type dispatch as CreateNodeContextMenu, but keyed on the node that owns the
    /// socket.
    /// </summary>
    private BaseSocketContextMenu CreateSocketContextMenu(Socket socket, IEnumerable<Connection> connections)
    {
      BaseSocketContextMenu contextMenu;
      if (socket.Owner is BlendPosesByIntNode)
      {
        contextMenu = new BlendPosesByIntNodeSocketContextMenu(WorkingDocument, socket, connections.Any());
      }
      else if (socket.Owner is LayeredBlendPerBoneNode)
      {
        contextMenu = new LayeredBlendPosePerBoneNodeSocketContextMenu(WorkingDocument, socket, connections.Any());
      }
      else if (socket.Owner is SequenceNode)
      {
        contextMenu = new SequenceNodeSocketContextMenu(WorkingDocument, socket, connections.Any());
      }
      else
      {
        contextMenu = new SocketContextMenu(WorkingDocument, socket, connections.Any());
      }
      return contextMenu;
    }

    /// <summary>
    /// While a popup is open, marking the preview wheel event handled keeps the graph view from
    /// acting on the wheel.
    /// </summary>
    private void GraphViewOnPreviewMouseWheel(object sender, MouseWheelEventArgs mouseWheelEventArgs)
    {
      mouseWheelEventArgs.Handled = isContextMenuActive;
    }

    /// <summary>
    /// AllowDrop must be set for DragOver and Drop to fire on the graph view.
    /// </summary>
    void InitializeGraphView()
    {
      CompoundGraphViewHost.CompoundGraphView.GraphView.AllowDrop = true;
      CompoundGraphViewHost.CompoundGraphView.GraphView.PreviewMouseWheel += GraphViewOnPreviewMouseWheel;
      CompoundGraphViewHost.CompoundGraphView.GraphView.DragOver += GraphViewOnDragOver;
      CompoundGraphViewHost.CompoundGraphView.GraphView.Drop += GraphViewOnDrop;
      CompoundGraphViewHost.CompoundGraphView.GraphView.MouseUp += GraphViewOnMouseUp;
      CompoundGraphViewHost.CompoundGraphView.GraphView.AutoLayoutManager = new StateMachineGraphLayoutManager(CompoundGraphViewHost.CompoundGraphView.GraphView);
    }

    /// <summary>
    /// Pastes at the mouse position when the pointer is over the graph view. Otherwise the host's
    /// Location is transformed from CompoundGraphView into GraphView coordinates and used instead.
    /// Either point is converted from view space to document space before being handed to
    /// WorkingDocument.Paste.
    /// </summary>
    public void Paste()
    {
      GraphView graphView = CompoundGraphViewHost.CompoundGraphView.GraphView;
      Point gridPosition = Mouse.GetPosition(graphView);
      if (!graphView.IsMouseOver)
      {
        GeneralTransform generalTransform =
          CompoundGraphViewHost.CompoundGraphView.TransformToDescendant(graphView);

        Point point = new Point(CompoundGraphViewHost.Location.X, CompoundGraphViewHost.Location.Y);
        Point result = generalTransform.Transform(point);
        gridPosition.X = result.X;
        gridPosition.Y = result.Y;
      }

      WorkingDocument.Paste(WorkingDocument.ConvertPositionInViewToDocument(gridPosition));
    }

    #endregion

    #region Auto-generated

    /// <summary>
    /// Sets only the scaling mode and the window text.
    /// </summary>
    private void InitializeComponent()
    {
      AutoScaleMode = AutoScaleMode.Font;
      Text = "AnumationBlueprintView";
    }
    #endregion
  }
}
