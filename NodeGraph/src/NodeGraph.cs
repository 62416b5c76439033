/*
 * Draws and edits a graph of nodes, connectors and connections kept in one list whose order is
 * also the hit-test priority. Two matrices, rebuilt from a scale and a translation, convert
 * between control pixels and graph space; mouse input goes through the inverse before any hit
 * test. Mouse down chooses one gesture (panning, rubber-band selection, or dragging a node,
 * selection or connector), mouse move advances it and mouse up finishes it. Adding, removing,
 * connecting and disconnecting raise events whose handlers may cancel the change before any state
 * is touched. ForgetElement drops focus, hover and drag references to anything that leaves the
 * graph.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace NodeGraph
{
    /// <summary>
    /// A WinForms control that shows a graph of nodes and lets the user pan, zoom, select, move
    /// and connect them. Graph space is mapped to the control by (graph + translation) * scale.
    /// The first node of m_Nodes is the topmost one.
    /// </summary>
    public class NodeGraph : Control
    {
        /// <summary>
        /// Index 0 is checked first by hit testing, so AddNode and focusing move a node to the
        /// front to make it win overlaps.
        /// </summary>
        protected readonly List<Node> m_Nodes = new List<Node>();

        protected INodeGraphRenderer m_NodegraphRenderer = NodeGraphRenderer.Instance;

        /// <summary>
        /// Maps graph space to control pixels, and its inverse maps back; both are rebuilt only by
        /// UpdateMatrices.
        /// </summary>
        protected Matrix m_TransformMatrix = new Matrix();
        protected Matrix m_TransformInverseMatrix = new Matrix();

        protected float m_Scale = 1.0f;
        protected PointF m_Translation = PointF.Empty;

        /// <summary>
        /// In control pixels; mouse move turns its difference into drag and pan deltas, and the
        /// double click handler reuses it as the click point.
        /// </summary>
        protected Point m_LastMouseLocation = Point.Empty;

        UIElement m_FocusElement;
        UIElement m_HoverElement;
        UIElement m_DragElement;

        bool m_Dragging;
        bool m_Panning;
        bool m_Selecting;
        /// <summary>
        /// Fixed corner of the rubber band, in control pixels.
        /// </summary>
        Point m_MouseDownLocation;
        /// <summary>
        /// Free end of the connection preview while a connector is dragged, in graph space, because
        /// it is drawn under the graph transform.
        /// </summary>
        PointF m_DragLocation;
        /// <summary>
        /// Kept in control pixels and drawn after the transform is restored; mouse up converts its
        /// corners to graph space.
        /// </summary>
        Rectangle m_SelectionRectangle;

        /// <summary>
        /// Handlers of the Accept events can set Cancel, and every caller checks it before it
        /// changes the graph.
        /// </summary>
        public event EventHandler<AcceptNodeEventArgs> NodeAdded;
        public event EventHandler<AcceptNodeEventArgs> NodeRemoved;
        public event EventHandler<AcceptNodeConnectionEventArgs> ConnectionAdded;
        public event EventHandler<AcceptNodeConnectionEventArgs> ConnectionRemoved;
        public event EventHandler<AcceptNodeConnectionEventArgs> UserDisconnectedNodes;
        public event EventHandler<FocusEventArgs> FocusChanged;
        public event EventHandler<HoverEventArgs> HoverChanged;
        public event EventHandler<DragElementMovedEventArgs> DragElementMoved;
        public event EventHandler DragCompleted;

        public NodeGraph()
        {
            // User painting with double buffering draws without flicker, ResizeRedraw repaints on
            // resize, and Selectable lets mouse down take keyboard focus for the key tracking
            // below.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint |
                     ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            MinimumScale = 0.1f;
            MaximumScale = 4.0f;
            AllowElementDragging = true;
            UpdateMatrices();
        }

        #region Properties

        /// <summary>
        /// The live list is returned, so adding or removing through it skips the cancellable events
        /// and the reference cleanup of AddNode and RemoveNode.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<Node> Nodes { get { return m_Nodes; } }

        [DefaultValue(0.1f)]
        public float MinimumScale { get; set; }

        [DefaultValue(4.0f)]
        public float MaximumScale { get; set; }

        [DefaultValue(true)]
        public bool AllowElementDragging { get; set; }

        /// <summary>
        /// True while a node or a connector is dragged with the mouse.
        /// </summary>
        [Browsable(false)]
        public bool Dragging { get { return m_Dragging; } }

        [Browsable(false), DefaultValue(null)]
        public UIElement FocusElement
        {
            get { return m_FocusElement; }
            set
            {
                if (m_FocusElement == value)
                    return;

                // The old element loses the flag before the new one gets it, so a node in both an
                // old and a new selection ends with the flag set.
                SetFlag(m_FocusElement, RenderFlag.Focus, false);
                m_FocusElement = value;
                SetFlag(m_FocusElement, RenderFlag.Focus, true);

                // the focused node comes to the front
                Node node = value as Node;
                // Only a node already in the list is moved to the front; the nodes of a
                // NodeSelection keep their order.
                if (node != null && m_Nodes.Remove(node))
                    m_Nodes.Insert(0, node);

                var handler = FocusChanged;
                if (handler != null)
                    handler(this, new FocusEventArgs(value));

                Invalidate();
            }
        }

        [Browsable(false), DefaultValue(null)]
        public UIElement HoverElement
        {
            get { return m_HoverElement; }
            set
            {
                if (m_HoverElement == value)
                    return;

                // The previous element is kept so HoverChanged handlers get both the new and the
                // old element.
                UIElement old = m_HoverElement;
                SetFlag(old, RenderFlag.Hover, false);
                m_HoverElement = value;
                SetFlag(value, RenderFlag.Hover, true);

                var handler = HoverChanged;
                if (handler != null)
                    handler(this, new HoverEventArgs(value, old));

                Invalidate();
            }
        }

        [Browsable(false), DefaultValue(null)]
        public UIElement DragElement
        {
            get { return m_DragElement; }
            set
            {
                if (m_DragElement == value)
                    return;

                // Unlike focus and hover, changing the drag element raises no event.
                SetFlag(m_DragElement, RenderFlag.Dragging, false);
                m_DragElement = value;
                SetFlag(value, RenderFlag.Dragging, true);
                Invalidate();
            }
        }

        #endregion

        #region Renderer

        public void SetCustomNodeGraphRenderer(INodeGraphRenderer renderer)
        {
            // Passing null restores the shared default renderer.
            m_NodegraphRenderer = renderer ?? NodeGraphRenderer.Instance;
            Invalidate();
        }

        public INodeGraphRenderer GetCustomNodeGraphRenderer()
        {
            return m_NodegraphRenderer;
        }

        #endregion

        #region Transformation

        public void UpdateMatrices()
        {
            // Matrix operations prepend by default, so the point is translated first and then
            // scaled: control = (graph + translation) * scale. With scale 2 and translation (10,
            // 0), graph (5, 5) maps to (30, 10).
            m_TransformMatrix.Reset();
            m_TransformMatrix.Scale(m_Scale, m_Scale);
            m_TransformMatrix.Translate(m_Translation.X, m_Translation.Y);

            // The inverse applies the steps in reverse, graph = control / scale - translation:
            // (30, 10) becomes (15, 5) - (10, 0) = (5, 5).
            m_TransformInverseMatrix.Reset();
            m_TransformInverseMatrix.Translate(-m_Translation.X, -m_Translation.Y);
            m_TransformInverseMatrix.Scale(1.0f / m_Scale, 1.0f / m_Scale);
        }

        /// <summary>
        /// Moves the view by the given distance in graph units.
        /// </summary>
        public virtual void Translate(float deltaX, float deltaY)
        {
            // One graph unit is scale pixels on screen, so a delta d shifts the content by d *
            // scale pixels.
            m_Translation = new PointF(m_Translation.X + deltaX, m_Translation.Y + deltaY);
            UpdateMatrices();
            Invalidate();
        }

        public void SetTranslation(float x, float y)
        {
            // Goes through Translate, so an override of Translate also runs here.
            Translate(x - m_Translation.X, y - m_Translation.Y);
        }

        /// <summary>
        /// Sets the zoom, clamped to MinimumScale and MaximumScale.
        /// </summary>
        public virtual void SetScale(float scale)
        {
            // With the default limits, 5 becomes 4 and 0.05 becomes 0.1. The translation is
            // untouched, so the view zooms about the graph origin unless the caller corrects it,
            // as the mouse wheel handler does.
            m_Scale = Math.Max(MinimumScale, Math.Min(MaximumScale, scale));
            UpdateMatrices();
            Invalidate();
        }

        /// <summary>
        /// Converts a location of the control into graph space.
        /// </summary>
        public PointF GetTransformedLocation(PointF location)
        {
            // TransformPoints works in place on an array, hence the one-element array.
            PointF[] points = { location };
            m_TransformInverseMatrix.TransformPoints(points);
            return points[0];
        }

        /// <summary>
        /// Zooms to 1 and centres the node in the control.
        /// </summary>
        public void CenterNode(Node node)
        {
            if (node == null)
                return;
            SetScale(1.0f);
            CenterNodeWithoutZoom(node);
        }

        public void CenterNodeWithoutZoom(Node node)
        {
            if (node == null)
                return;
            // Solves (left + width / 2 + translation) * scale = client width / 2. With width 800,
            // scale 2, a node at x 100 and 50 wide: 400 / 2 - 100 - 25 = 75, and (125 + 75) * 2 =
            // 400.
            float x = ClientSize.Width * 0.5f / m_Scale - node.Location.X - node.Bounds.Width * 0.5f;
            float y = ClientSize.Height * 0.5f / m_Scale - node.Location.Y - node.Bounds.Height * 0.5f;
            SetTranslation(x, y);
        }

        #endregion

        #region Nodes and connections

        public virtual bool AddNode(Node node)
        {
            // Null or an already added node is rejected before any handler runs.
            if (node == null || m_Nodes.Contains(node))
                return false;

            var e = new AcceptNodeEventArgs(new List<Node> { node });
            var handler = NodeAdded;
            if (handler != null)
                handler(this, e);
            if (e.Cancel)
                return false;

            // A new node goes to the front, so it is hit first where it overlaps others.
            m_Nodes.Insert(0, node);
            Invalidate();
            return true;
        }

        /// <summary>
        /// Removes a node with all its connections; NodeRemoved handlers may cancel.
        /// </summary>
        public virtual bool RemoveNode(Node node)
        {
            if (node == null || !m_Nodes.Contains(node))
                return false;

            var e = new AcceptNodeEventArgs(new List<Node> { node });
            var handler = NodeRemoved;
            if (handler != null)
                handler(this, e);
            if (e.Cancel)
                return false;

            // Inputs, outputs and connection lists are copied because Disconnect removes entries
            // from the connectors' lists while these loops run. Each connection raises its own
            // cancellable ConnectionRemoved.
            foreach (NodeConnector connector in node.Inputs.Concat(node.Outputs).ToList())
            {
                foreach (NodeConnection connection in connector.Connections.ToList())
                    Disconnect(connection);
            }

            m_Nodes.Remove(node);
            // Clears hover, drag and focus references to the node and takes it out of a multi-node
            // selection.
            ForgetElement(node);
            Invalidate();
            return true;
        }

        public void RemoveNodes(IEnumerable<Node> nodes)
        {
            // The argument is copied first, so passing Nodes itself or a selection's nodes works
            // while RemoveNode shrinks those lists.
            foreach (Node node in nodes.ToList())
                RemoveNode(node);
        }

        public virtual void ClearNodes()
        {
            // Connections are cleared directly, so neither NodeRemoved nor ConnectionRemoved is
            // raised and nothing can cancel.
            foreach (Node node in m_Nodes)
            {
                foreach (NodeConnector connector in node.Inputs.Concat(node.Outputs))
                    connector.m_Connections.Clear();
            }
            m_Nodes.Clear();
            // The fields are set without their property setters, so no FocusChanged or
            // HoverChanged is raised and no render flags are cleared.
            m_FocusElement = null;
            m_HoverElement = null;
            m_DragElement = null;
            Invalidate();
        }

        /// <summary>
        /// Connects an output to an input (the order of the two arguments does not matter).
        /// Returns null if the connectors can't be joined or a ConnectionAdded handler cancels.
        /// </summary>
        public NodeConnection Connect(NodeConnector from, NodeConnector to)
        {
            // Two inputs, two outputs, a connector joined to itself or to another connector of the
            // same node all give null.
            if (from == null || to == null || from.ConnectorType == to.ConnectorType || from.Node == to.Node)
                return null;

            // After the swap from is always the output and to the input: Connect(inputA, outputB)
            // stores a connection from outputB to inputA.
            if (from.ConnectorType == ConnectorType.Input)
            {
                NodeConnector tmp = from;
                from = to;
                to = tmp;
            }

            // A second connection between the same output and input is refused.
            if (from.m_Connections.Any(c => c.To == to))
                return null;

            var connection = new NodeConnection { From = from, To = to };

            var e = new AcceptNodeConnectionEventArgs(connection);
            var handler = ConnectionAdded;
            if (handler != null)
                handler(this, e);
            if (e.Cancel)
                return null;

            // The connection is added to both ends; FindConnectionAt walks only input lists, so
            // each connection is found once.
            from.m_Connections.Add(connection);
            to.m_Connections.Add(connection);
            Invalidate();
            return connection;
        }

        public bool Disconnect(NodeConnection connection)
        {
            if (connection == null)
                return false;

            var e = new AcceptNodeConnectionEventArgs(connection);
            var handler = ConnectionRemoved;
            if (handler != null)
                handler(this, e);
            if (e.Cancel)
                return false;

            // Either end may be null; only the ends present are updated.
            if (connection.From != null)
                connection.From.m_Connections.Remove(connection);
            if (connection.To != null)
                connection.To.m_Connections.Remove(connection);

            // Clears hover, drag and focus references to the removed connection.
            ForgetElement(connection);
            Invalidate();
            return true;
        }

        /// <summary>
        /// Disconnects on behalf of the user: UserDisconnectedNodes handlers see it first.
        /// </summary>
        protected bool UserDisconnect(NodeConnection connection)
        {
            var e = new AcceptNodeConnectionEventArgs(connection);
            var handler = UserDisconnectedNodes;
            if (handler != null)
                handler(this, e);
            // There are two vetoes: UserDisconnectedNodes first, then ConnectionRemoved inside
            // Disconnect, which the short circuit skips when the first vetoes.
            return !e.Cancel && Disconnect(connection);
        }

        /// <summary>
        /// Focuses the given nodes: one node itself, several as a NodeSelection, none clears.
        /// </summary>
        public void SelectNodes(IEnumerable<Node> nodes)
        {
            // Nulls are dropped before counting, so a list with one real node and nulls still
            // focuses that node.
            Node[] selected = nodes == null ? new Node[0] : nodes.Where(n => n != null).ToArray();

            // Each call with several nodes makes a new NodeSelection, so the focus setter sees a
            // different element and moves the flags.
            if (selected.Length == 0)
                FocusElement = null;
            else if (selected.Length == 1)
                FocusElement = selected[0];
            else
                FocusElement = new NodeSelection(selected);
        }

        /// <summary>
        /// Drops references to an element that leaves the graph.
        /// </summary>
        void ForgetElement(UIElement element)
        {
            if (m_HoverElement == element)
                HoverElement = null;
            if (m_DragElement == element)
                DragElement = null;

            if (m_FocusElement == element)
            {
                FocusElement = null;
            }
            else
            {
                // When a removed node belongs to the focused selection, the remaining nodes are
                // selected again; with one left, focus becomes that single node.
                NodeSelection selection = m_FocusElement as NodeSelection;
                if (selection != null && selection.Nodes.Contains(element as Node))
                    SelectNodes(selection.Nodes.Where(n => n != element));
            }
        }

        #endregion

        #region Hit testing and flags

        /// <summary>
        /// Finds the connector, node or connection at a location in graph space.
        /// </summary>
        public UIElement FindElementAt(PointF location)
        {
            // Nodes and connectors win over connections, so a connection passing under a node
            // can't be hit there.
            UIElement element = FindNodeOrConnectorAt(location);
            if (element != null)
                return element;

            return FindConnectionAt(location);
        }

        protected virtual UIElement FindNodeOrConnectorAt(PointF location)
        {
            // The first match in list order wins, so the front node shadows those behind it.
            foreach (Node node in m_Nodes)
            {
                // A collapsed node shows no connectors; its dummy input and output areas stand for
                // its first input and first output, if any.
                if (node.Collapsed)
                {
                    if (node.DummyInputBounds.Contains(location) && node.m_Inputs.Count > 0)
                        return node.m_Inputs[0];
                    if (node.DummyOutputBounds.Contains(location) && node.m_Outputs.Count > 0)
                        return node.m_Outputs[0];
                }
                else
                {
                    // Connectors are tested before the node body, so where a connector overlaps
                    // its node the connector is returned.
                    foreach (NodeConnector connector in node.m_Inputs.Concat(node.m_Outputs))
                    {
                        if (connector.Bounds.Contains(location))
                            return connector;
                    }
                }

                if (node.IsLocationInBounds(location))
                    return node;
            }
            return null;
        }

        protected NodeConnection FindConnectionAt(PointF location)
        {
            // A pen width of 6 / scale graph units is about 6 pixels at any zoom: at scale 2 it is
            // 3 graph units.
            using (Pen pen = new Pen(Color.Black, 6.0f / m_Scale))
            {
                foreach (Node node in m_Nodes)
                {
                    foreach (NodeConnector input in node.m_Inputs)
                    {
                        foreach (NodeConnection connection in input.m_Connections)
                        {
                            // Connections missing an end are skipped because their end points
                            // can't be computed.
                            if (connection.From == null || connection.To == null || connection.From.Node == null)
                                continue;

                            PointF from = ConnectorCenter(connection.From);
                            PointF to = ConnectorCenter(connection.To);
                            float cx, cy;
                            // The path is built with the same end points that ConnectorCenter
                            // gives for drawing, and is disposed after each test.
                            using (GraphicsPath path = m_NodegraphRenderer.CreateConnectorLinePath(from.X, from.Y, to.X, to.Y, out cx, out cy, false))
                            {
                                if (path.IsOutlineVisible(location, pen))
                                    return connection;
                            }
                        }
                    }
                }
            }
            return null;
        }

        static PointF ConnectorCenter(NodeConnector connector)
        {
            RectangleF bounds = connector.Bounds;
            // For a collapsed node the dummy bounds replace the connector's own, matching the
            // substitution made in hit testing.
            if (connector.Node != null && connector.Node.Collapsed)
                bounds = connector.ConnectorType == ConnectorType.Input ? connector.Node.DummyInputBounds : connector.Node.DummyOutputBounds;
            return new PointF((bounds.Left + bounds.Right) / 2, (bounds.Top + bounds.Bottom) / 2);
        }

        /// <summary>
        /// Sets or clears a render flag on an element (on every node of a selection).
        /// </summary>
        protected virtual void SetFlag(UIElement element, RenderFlag flag, bool value)
        {
            if (element == null)
                return;

            switch (element.UIElementType)
            {
                case UIElementType.Node:
                {
                    Node node = (Node)element;
                    // Sets or clears one bit and keeps the rest: Hover with Focus set becomes
                    // Hover | Focus, and clearing Hover leaves Focus.
                    node.RenderFlag = value ? node.RenderFlag | flag : node.RenderFlag & ~flag;
                    break;
                }
                case UIElementType.NodeConnector:
                {
                    NodeConnector connector = (NodeConnector)element;
                    connector.RenderFlag = value ? connector.RenderFlag | flag : connector.RenderFlag & ~flag;
                    break;
                }
                case UIElementType.NodeConnection:
                {
                    NodeConnection connection = (NodeConnection)element;
                    connection.RenderFlag = value ? connection.RenderFlag | flag : connection.RenderFlag & ~flag;
                    break;
                }
                case UIElementType.NodeSelection:
                {
                    // A selection carries no flag itself; each of its nodes gets it. Other element
                    // types are ignored.
                    foreach (Node node in ((NodeSelection)element).Nodes)
                        SetFlag(node, flag, value);
                    break;
                }
                case UIElementType.NodeGroup:
                {
                    NodeGroup group = (NodeGroup)element;
                    group.RenderFlag = value ? group.RenderFlag | flag : group.RenderFlag & ~flag;
                    break;
                }
            }
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics graphics = e.Graphics;
            graphics.Clear(BackColor);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            // The matrices are rebuilt before each paint, so changes a subclass makes to the
            // protected scale and translation fields show without a call.
            UpdateMatrices();
            // The graph transform is saved and restored around graph drawing so the rubber band,
            // kept in control pixels, is drawn untransformed.
            GraphicsState state = graphics.Save();
            graphics.Transform = m_TransformMatrix;

            m_NodegraphRenderer.Render(graphics, m_Nodes);

            // the connection being dragged from a connector to the mouse
            NodeConnector dragConnector = m_DragElement as NodeConnector;
            // The preview runs from the dragged connector to the mouse; output and input
            // connectors use separate renderer methods.
            if (m_Dragging && dragConnector != null)
            {
                if (dragConnector.ConnectorType == ConnectorType.Output)
                    m_NodegraphRenderer.RenderOutputConnection(graphics, dragConnector, m_DragLocation.X, m_DragLocation.Y, RenderFlag.Dragging);
                else
                    m_NodegraphRenderer.RenderInputConnection(graphics, dragConnector, m_DragLocation.X, m_DragLocation.Y, RenderFlag.Dragging);
            }

            graphics.Restore(state);

            if (m_Selecting)
            {
                using (Pen pen = new Pen(Color.White) { DashStyle = DashStyle.Dash })
                    graphics.DrawRectangle(pen, m_SelectionRectangle);
            }
        }

        #endregion

        #region Mouse

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Takes keyboard focus so key presses reach OnKeyDown and Space can be tracked for
            // double clicks.
            Focus();

            m_LastMouseLocation = e.Location;
            m_MouseDownLocation = e.Location;
            PointF location = GetTransformedLocation(e.Location);

            // Any button other than the left one starts panning with no hit test.
            if (e.Button != MouseButtons.Left)
            {
                m_Panning = true;
                return;
            }

            UIElement element = FindElementAt(location);

            // A press on empty space clears the focus and starts a rubber band at the pointer, in
            // control pixels.
            if (element == null)
            {
                FocusElement = null;
                m_Selecting = true;
                m_SelectionRectangle = new Rectangle(e.Location, Size.Empty);
                return;
            }

            switch (element.UIElementType)
            {
                case UIElementType.NodeConnector:
                {
                    NodeConnector connector = (NodeConnector)element;
                    // Alt held: each connection of the connector is cut through UserDisconnect,
                    // where handlers may veto each one; the list is copied because disconnecting
                    // changes it.
                    if ((ModifierKeys & Keys.Alt) != 0)
                    {
                        // Alt+click cuts every connection of the connector
                        foreach (NodeConnection connection in connector.Connections.ToList())
                            UserDisconnect(connection);
                    }
                    else if (AllowElementDragging && connector.Enabled)
                    {
                        DragElement = connector;
                        m_DragLocation = location;
                        m_Dragging = true;
                    }
                    break;
                }
                case UIElementType.Node:
                {
                    Node node = (Node)element;
                    NodeSelection selection = m_FocusElement as NodeSelection;

                    // Ctrl held: the current selection, or the single focused node, is copied, the
                    // clicked node is removed if present or else added, and the result is
                    // reselected; it may shrink to one node or none.
                    if ((ModifierKeys & Keys.Control) != 0)
                    {
                        // Ctrl+click adds the node to the selection or takes it out
                        List<Node> nodes = selection != null ? selection.Nodes.ToList() : new List<Node>();
                        if (selection == null && m_FocusElement is Node)
                            nodes.Add((Node)m_FocusElement);
                        if (!nodes.Remove(node))
                            nodes.Add(node);
                        SelectNodes(nodes);
                    }
                    else if (selection == null || !selection.Nodes.Contains(node))
                    {
                        // Without Ctrl, a click on a node inside the current selection keeps the
                        // selection so the whole group can be dragged.
                        FocusElement = node;
                    }

                    if (AllowElementDragging)
                    {
                        // When focus ended as a NodeSelection the whole selection is dragged,
                        // otherwise the clicked node.
                        DragElement = m_FocusElement is NodeSelection ? m_FocusElement : node;
                        m_Dragging = true;
                    }
                    break;
                }
                // Other elements, such as connections, get focus only and are not dragged.
                default:
                    FocusElement = element;
                    break;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            PointF location = GetTransformedLocation(e.Location);
            // Pixel movement is divided by the scale to give graph units: at scale 2, 10 pixels
            // are 5 units, and Translate(5) shifts the content by 10 pixels, so it follows the
            // mouse.
            float deltaX = (e.X - m_LastMouseLocation.X) / m_Scale;
            float deltaY = (e.Y - m_LastMouseLocation.Y) / m_Scale;
            m_LastMouseLocation = e.Location;

            // The last mouse location was already updated, so the next move measures from here.
            if (m_Panning)
            {
                Translate(deltaX, deltaY);
                return;
            }

            if (m_Selecting)
            {
                // Min and max normalise the rectangle so dragging up or left still gives a
                // positive size.
                m_SelectionRectangle = Rectangle.FromLTRB(Math.Min(m_MouseDownLocation.X, e.X), Math.Min(m_MouseDownLocation.Y, e.Y),
                                                          Math.Max(m_MouseDownLocation.X, e.X), Math.Max(m_MouseDownLocation.Y, e.Y));
                Invalidate();
                return;
            }

            UIElement element = FindElementAt(location);

            if (m_Dragging && m_DragElement != null)
            {
                // Dragging a connector only moves the preview end; hover is limited to connectors
                // so only a possible target is highlighted.
                if (m_DragElement is NodeConnector)
                {
                    m_DragLocation = location;
                    HoverElement = element as NodeConnector;
                }
                else if (deltaX != 0 || deltaY != 0)
                {
                    // Besides connectors, only a NodeSelection or a Node is ever made the drag
                    // element on mouse down, so the cast holds.
                    IEnumerable<Node> nodes = m_DragElement is NodeSelection ? ((NodeSelection)m_DragElement).Nodes : new[] { (Node)m_DragElement };
                    foreach (Node node in nodes)
                        node.Location = new PointF(node.Location.X + deltaX, node.Location.Y + deltaY);

                    var handler = DragElementMoved;
                    if (handler != null)
                        handler(this, new DragElementMovedEventArgs(m_DragElement, deltaX, deltaY));
                }
                // A drag repaints and returns before the hover update below, so hover does not
                // follow the mouse while nodes are dragged.
                Invalidate();
                return;
            }

            HoverElement = element;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            m_LastMouseLocation = e.Location;

            // Releasing any button ends panning.
            if (m_Panning)
            {
                m_Panning = false;
                return;
            }

            if (m_Selecting)
            {
                m_Selecting = false;
                // Both corners go to graph space so they can be compared with node bounds.
                PointF topLeft = GetTransformedLocation(m_SelectionRectangle.Location);
                PointF bottomRight = GetTransformedLocation(new PointF(m_SelectionRectangle.Right, m_SelectionRectangle.Bottom));
                RectangleF area = RectangleF.FromLTRB(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y);
                // A rubber band of zero size, such as a plain click on empty space, selects
                // nothing and leaves the focus cleared on mouse down. Nodes are selected when they
                // intersect the area, not only when they lie inside it.
                if (area.Width > 0 && area.Height > 0)
                    SelectNodes(m_Nodes.Where(n => area.IntersectsWith(n.Bounds)).ToList());
                Invalidate();
                return;
            }

            // Reached only after a node or connector drag; otherwise the release is ignored.
            if (!m_Dragging)
                return;

            m_Dragging = false;
            NodeConnector dragConnector = m_DragElement as NodeConnector;
            if (dragConnector != null)
            {
                // Connect validates the pair and orders it, so dropping on a connector of the
                // wrong kind or of the same node adds nothing.
                NodeConnector target = FindElementAt(GetTransformedLocation(e.Location)) as NodeConnector;
                if (target != null && target.Enabled)
                    Connect(dragConnector, target);
            }

            DragElement = null;

            // DragCompleted is raised after node and connector drags alike, whether or not a
            // connection was made.
            var handler = DragCompleted;
            if (handler != null)
                handler(this, EventArgs.Empty);

            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            // zoom around the mouse: the graph point under it stays in place
            PointF before = GetTransformedLocation(e.Location);
            // One wheel step multiplies or divides the scale by 1.1, then the clamp applies.
            SetScale(m_Scale * (e.Delta > 0 ? 1.1f : 1.0f / 1.1f));
            PointF after = GetTransformedLocation(e.Location);
            // Translating by the shift of the graph point under the mouse keeps that point in
            // place. At scale 1, translation 0 and mouse x 110: before is 110, after at scale 1.1
            // is 100, the translation becomes -10, and (110 - 10) * 1.1 = 110.
            Translate(after.X - before.X, after.Y - before.Y);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);

            // The event carries no location, so the last position from mouse down and up is used.
            PointF location = GetTransformedLocation(m_LastMouseLocation);
            UIElement element = FindElementAt(location);
            Point point = Point.Round(location);

            if (element is Node)
            {
                Node node = (Node)element;
                // With Space held the node gets the extended double click; otherwise a double
                // click the node does not handle folds or unfolds it.
                if (IsKeyDown(Keys.Space))
                {
                    node.OnExtendedDoubleClick(point);
                }
                else if (!node.OnDoubleClick(point))
                {
                    // an unhandled double click folds or unfolds the node
                    node.Collapsed = !node.Collapsed;
                    node.OnCollapseChanged();
                }
            }
            else if (element is NodeConnector)
            {
                ((NodeConnector)element).DoDoubleClick();
            }
            else if (element is NodeConnection)
            {
                ((NodeConnection)element).DoDoubleClick();
            }
            Invalidate();
        }

        #endregion

        #region Keyboard

        /// <summary>
        /// Keys currently held, filled by key down and emptied by key up; auto-repeat adds nothing
        /// new.
        /// </summary>
        readonly HashSet<Keys> m_KeysDown = new HashSet<Keys>();

        bool IsKeyDown(Keys key)
        {
            return m_KeysDown.Contains(key);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            m_KeysDown.Add(e.KeyCode);
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            m_KeysDown.Remove(e.KeyCode);
            base.OnKeyUp(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // Cleared on focus loss because key up events go to another control then, and a key
            // would otherwise stay held here.
            m_KeysDown.Clear();
            base.OnLostFocus(e);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The two matrices belong to this control and are disposed with it.
                m_TransformMatrix.Dispose();
                m_TransformInverseMatrix.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
