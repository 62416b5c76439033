/*
 * Defines a dialog-graph node that extends the NodeGraph Node with clonable, disposable property
 * data, its own layout sizes and an undo command for each property edit. Layout is lazy: property
 * edits, collapse changes and a new parent graph set a dirty flag, and the next UpdateBounds call
 * measures the title, sizes the node and places its connectors before painting. In this class the
 * base Outputs collection serves as the input or parent side and the base Inputs collection as the
 * output or child side; the query, disconnect and enable/disable helpers all follow that mapping.
 * Property changes other than Location are sent as MPropertyChangeCommand objects to the command
 * queue of the main form found through the parent graph. Position, collapse state, logical name
 * and source template round-trip through a string map.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using System.Drawing;

using NodeGraph;

namespace AlreRio
{
    /// <summary>
    /// Binary-serializable; members marked NonSerialized come back as null or false after
    /// deserialization.
    /// </summary>
    [Serializable]
    public class MDialogNode : Node, ICloneable, IDisposable
    {

        #region Fields

        /// <summary>
        /// Marked on the backing field so that subscribers are not pulled into serialization.
        /// </summary>
        [field:NonSerialized]
        public event EventHandler<AcceptNodeEventArgs> BoundsChanged;

        [field:NonSerialized]
        public event EventHandler OnConstructed;

        /// <summary>
        /// Set whenever layout may be stale; UpdateBounds only recomputes geometry while this is
        /// true.
        /// </summary>
        [NonSerialized]
        protected bool m_BoundsDirty;
        [NonSerialized]
        protected MDialogNodeGraph m_ParentGraph;
        [NonSerialized]
        protected bool m_Deleting;

        protected string m_SourceTemplate;
        /// <summary>
        /// Holds output connectors removed by DisableOutputs until EnableOutputs puts them back;
        /// null when nothing is parked.
        /// </summary>
        protected List<NodeConnector> m_TempOutputConnectors;
        protected INodeProperties m_NodeProperties;
        #endregion

        #region Constructors and Deconstructors

        /// <summary>
        /// Copy constructor behind Clone; the parent graph reference is shared, while parked
        /// connectors and properties get fresh copies.
        /// </summary>
        protected MDialogNode(MDialogNode src) : base(src)
        {
            // Stays true until every step has finished, so if any step throws, the finally block
            // disposes the partly built node before the exception propagates.
            bool disposeFlag = true;
            try
            {
                // transient data
                m_Deleting = false;
                m_ParentGraph = src.m_ParentGraph;

                // deep copy all internal memberdata
                if (src.m_TempOutputConnectors != null)
                {
                    m_TempOutputConnectors = new List<NodeConnector>();
                    foreach (var conn in src.m_TempOutputConnectors)
                    {
                        // Each parked connector is copied through the NodeConnector copy
                        // constructor, so the two nodes do not share connector objects.
                        m_TempOutputConnectors.Add(new NodeConnector(conn));
                    }
                }
                else
                {
                    m_TempOutputConnectors = null;
                }
                var properties = src.m_NodeProperties;
                if (properties != null)
                {
                    // The cloned properties are attached to the new node so that they refer back
                    // to the copy and not to the source.
                    var cloned = (INodeProperties)properties.Clone();
                    m_NodeProperties = cloned;
                    cloned.AttachToNode(this);
                }
                else
                {
                    m_NodeProperties = null;
                }
                m_SourceTemplate = src.SourceTemplate;
                disposeFlag = false;
            }
            finally
            {
                if (disposeFlag) Dispose();
            }
        }

        /// <summary>
        /// A new node starts dirty so that its first UpdateBounds call lays it out, with an empty
        /// template and no properties.
        /// </summary>
        public MDialogNode(string name) : base(name)
        {
            m_BoundsDirty = true;
            m_Deleting = false;
            m_SourceTemplate = "";
            m_TempOutputConnectors = null;
            m_NodeProperties = null;
        }

        /// <summary>
        /// Properties that do not implement IDisposable are left alone.
        /// </summary>
        private void DisposeProperties()
        {
            if (Properties != null)
            {
                var disposable = Properties as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        /// <summary>
        /// The finally block makes the base node dispose even when disposing the properties throws.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DisposeProperties();
                }
                finally
                {
                    base.Dispose();
                }
            }
        }

        /// <summary>
        /// Hides the base Dispose so that a call through an MDialogNode reference also disposes the
        /// attached properties.
        /// </summary>
        public new void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion


        #region Properties

        /// <summary>
        /// Always true here; subclasses may override it to report construction still in progress.
        /// </summary>
        public virtual bool FullyConstructed { get { return true; } }

        public string LogicalName
        {
            get
            {
                return Name;
            }
            set
            {
                // Both Name and OriginalName take the value, so the logical name also replaces the
                // original name.
                Name = value;
                OriginalName = value;
            }
        }

        public string SourceTemplate
        {
            get
            {
                return m_SourceTemplate;
            }
            set
            {
                m_SourceTemplate = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Nodes are equal when their property objects have equal UUIDs; a node of another type, or
        /// one without properties, is never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            var node = obj as MDialogNode;
            if (node != null && node.Properties != null)
            {
                return (node.Properties.UUID.Equals(Properties.UUID));
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Does nothing unless bounds are dirty; the flag is cleared first, then the title is
        /// measured, the size is computed and connectors are placed.
        /// </summary>
        public virtual void UpdateBounds(MDialogNodeRenderer renderer, Graphics graphics)
        {
            if (m_BoundsDirty)
            {
                m_BoundsDirty = false;
                CalculateTitleSize(graphics);
                SizeF size = CalculateNodeDimensions(renderer, graphics);
                // Collapsed nodes get small 12x12 hit boxes centred 12 pixels below the top edge;
                // with Location (100,50) and width 220 the input box sits at (314,56) and the
                // output box at (94,56).
                if (this.Collapsed)
                {
                    PointF location = Location;
                    DummyInputBounds = new RectangleF((size.Width + Location.X - 12 / 2), (location.Y + (24 / 2) - 12 / 2), 12, 12);
                    PointF pointF = Location;
                    DummyOutputBounds = new RectangleF(pointF.X - 12 / 2, (pointF.Y + (24 / 2) - 12 / 2), 12, 12);
                }
                else
                {
                    DummyInputBounds = RectangleF.Empty;
                    DummyOutputBounds = RectangleF.Empty;
                }
                // Assigning Bounds goes through the override below, which raises BoundsChanged
                // only when the size differs.
                RectangleF rectangle = new RectangleF(Location, size);
                Bounds = rectangle;
                this.UpdateConnectorBounds(graphics);
            }
        }

        /// <summary>
        /// The background is drawn first so that connectors render on top of it.
        /// </summary>
        public virtual void OnPaint(MDialogNodeRenderer renderer, Graphics e)
        {
            this.NodePaint(renderer, e);
            renderer.RenderNodeConnectors(this, e);
        }

        public virtual void NodePaint(MDialogNodeRenderer renderer, Graphics graphics)
        {
            renderer.RenderNodeBackground(this, graphics);
        }
        /// <summary>
        /// Only a change in width or height counts as dirty; a move with the same size stores the
        /// new rectangle without raising BoundsChanged.
        /// </summary>
        [Description("Visual bounds of the node.")]
        public override RectangleF Bounds
        {
            set
            {
                bool dirty;
                if (m_Bounds.Width != value.Width || m_Bounds.Height != value.Height)
                {
                    dirty = true;
                }
                else
                {
                    dirty = false;
                }
                m_Bounds = value;
                if (dirty)
                {
                    // Subscribers receive a one-element list holding this node.
                    var infected = new List<Node>
                    {
                        this
                    };
                    var handler = this.BoundsChanged;
                    if (handler != null)
                    {
                        handler(this, new AcceptNodeEventArgs(infected));
                    }
                }
                return;
            }
        }

        [Description("Location of the node.")]
        public override PointF Location
        {
            // The change is reported before base.Location is set, so prevLoc still holds the old
            // position; OnPropertyChanged only marks layout dirty for Location and queues no
            // command.
            set
            {
                var prevLoc = this.Location;

                this.OnPropertyChanged("Location", prevLoc, value);
                base.Location = value;
            }
        }

        /// <summary>
        /// Tests the base Outputs list, which this class treats as the input side.
        /// </summary>
        public bool HasInputs()
        {
            return (this.Outputs as List<NodeConnector>).Count > 0;
        }

        /// <summary>
        /// Tests the base Inputs list, which this class treats as the output side.
        /// </summary>
        public bool HasOutputs()
        {
            return (this.Inputs as List<NodeConnector>).Count > 0;
        }

        /// <summary>
        /// Reads from the base Inputs list; an index at or past the end returns null.
        /// </summary>
        public NodeConnector GetOutput(int index)
        {
            var outputs = this.Inputs as List<NodeConnector>;
            if (index >= outputs.Count)
            {
                return null;
            }
            return outputs[index];
        }

        /// <summary>
        /// Reads from the base Outputs list; an index at or past the end returns null.
        /// </summary>
        public NodeConnector GetInput(int index)
        {
            var inputs = this.Outputs as List<NodeConnector>;
            if (index >= inputs.Count)
            {
                return null;
            }
            return inputs[index];
        }

        [Browsable(false)]
        public MDialogNode FirstParent
        {
            // Uses only the first connection on the first input connector and returns whichever
            // end is not this node; with no connection it returns null.
            get
            {
                if (this.HasInputs())
                {
                    var connections = (this.Outputs as List<NodeConnector>)[0].Connections as List<NodeConnection>;
                    if (connections.Count > 0)
                    {
                        var conn = connections[0];
                        if (conn.From.Node == this)
                        {
                            return (MDialogNode)conn.To.Node;
                        }
                        else
                        {
                            return (MDialogNode)conn.From.Node;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Appends to the caller's list without clearing it, and only walks connections on the
        /// first input connector.
        /// </summary>
        public void GetParentNodes(List<MDialogNode> out_parents)
        {
            if (this.HasInputs())
            {
                List<NodeConnection> connections = (this.Outputs as List<NodeConnector>)[0].Connections as List<NodeConnection>;
                foreach (NodeConnection conn in connections)
                {
                    if (conn.From.Node == this)
                    {
                        out_parents.Add((MDialogNode)conn.To.Node);
                    }
                    else
                    {
                        out_parents.Add((MDialogNode)conn.From.Node);
                    }
                }
            }
        }

        /// <summary>
        /// Appends the far end of every connection on the first output connector to the caller's
        /// list.
        /// </summary>
        public void GetChildNodes(List<MDialogNode> out_children)
        {
            if (this.HasOutputs())
            {
                List<NodeConnection> connections = (this.Inputs as List<NodeConnector>)[0].Connections as List<NodeConnection>;
                foreach (NodeConnection conn in connections)
                {
                    if (conn.From.Node == this)
                    {
                        out_children.Add((MDialogNode)conn.To.Node);
                    }
                    else
                    {
                        out_children.Add((MDialogNode)conn.From.Node);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike GetParentNodes, this collects connections from every input connector and appends
        /// them to the list.
        /// </summary>
        public void GetParentConnections(List<NodeConnection> out_connections)
        {
            if (this.HasInputs())
            {
                List<NodeConnector> inputNodes = this.Outputs as List<NodeConnector>;
                foreach (NodeConnector inputNode in inputNodes)
                {
                    List<NodeConnection> connections = inputNode.Connections as List<NodeConnection>;
                    out_connections.AddRange(connections);
                }
            }
            return;
        }

        /// <summary>
        /// Each connector's list is copied before it is appended, and the results go into the
        /// caller's list.
        /// </summary>
        public void GetChildConnections(List<NodeConnection> out_connections)
        {
            if (this.HasOutputs())
            {
                List<NodeConnector> outputNodes = this.Inputs as List<NodeConnector>;
                foreach (NodeConnector outputNode in outputNodes)
                {
                    List<NodeConnection> connections = new List<NodeConnection>(outputNode.Connections as List<NodeConnection>);
                    out_connections.AddRange(connections);
                }
            }
            return;
        }

        public virtual MDialogNodeGraph ParentGraph
        {
            get
            {
                return m_ParentGraph;
            }
            // A new graph marks layout dirty so that the next UpdateBounds call recomputes it.
            set
            {
                m_ParentGraph = value;
                m_BoundsDirty = true;
            }
        }

        [Browsable(false)]
        public INodeProperties Properties
        {
            get
            {
                return m_NodeProperties;
            }
            // A non-null value is attached to this node; assigning null only clears the reference
            // and leaves the old properties attached and undisposed.
            set
            {
                m_NodeProperties = value;
                if (value != null)
                {
                    value.AttachToNode(this);
                }
            }
        }

        /// <summary>
        /// Removes, through the parent graph, every output connection between this node and the
        /// given one.
        /// </summary>
        public void DisconnectChild(MDialogNode node)
        {
            var outputs = this.Inputs as List<NodeConnector>;
            foreach (var output in outputs)
            {
                // Walks a copy, so the loop is not disturbed if Disconnect removes the connection
                // from the connector's own list.
                var conns = new List<NodeConnection>(output.Connections as List<NodeConnection>);
                foreach (var conn in conns)
                {
                    if (conn.From.Node == this || conn.To.Node == this)
                    {
                        if (conn.From.Node == node || conn.To.Node == node)
                        {
                            m_ParentGraph.Disconnect(conn);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Disconnects every input connection that involves this node, then clears each connector's
        /// list so no entry is left behind.
        /// </summary>
        public void DisconnectParentNodes()
        {
            var outputs = this.Outputs as List<NodeConnector>;
            foreach (var output in outputs)
            {
                var conns = new List<NodeConnection>(output.Connections as List<NodeConnection>);
                foreach (var conn in conns)
                {
                    if (conn.From.Node == this || conn.To.Node == this)
                    {
                        m_ParentGraph.Disconnect(conn);
                    }
                }
                (output.Connections as List<NodeConnection>).Clear();
            }
        }

        /// <summary>
        /// Same as DisconnectParentNodes, but for the output connectors.
        /// </summary>
        public void DisconnectChildNodes()
        {
            var outputs = this.Inputs as List<NodeConnector>;
            foreach (var output in outputs)
            {
                var conns = new List<NodeConnection>(output.Connections as List<NodeConnection>);
                foreach (var conn in conns)
                {
                    if (conn.From.Node == this || conn.To.Node == this)
                    {
                        m_ParentGraph.Disconnect(conn);
                    }
                }
                (output.Connections as List<NodeConnection>).Clear();
            }
        }

        /// <summary>
        /// Moves every output connector into the parked list and empties the outputs; repeated
        /// calls append to the parked list.
        /// </summary>
        public void DisableOutputs()
        {
            if (m_TempOutputConnectors == null)
            {
                m_TempOutputConnectors = new List<NodeConnector>();
            }
            List<NodeConnector> outputs = this.Inputs as List<NodeConnector>;
            foreach (NodeConnector output in outputs)
            {
                m_TempOutputConnectors.Add(output);
            }
            outputs.Clear();
        }

        /// <summary>
        /// Puts parked connectors back through AddConnector, in the order they were parked, then
        /// resets the list to null; with nothing parked it does nothing.
        /// </summary>
        public void EnableOutputs()
        {
            if (m_TempOutputConnectors != null)
            {
                foreach (var output in m_TempOutputConnectors)
                {
                    AddConnector(output);
                }
                (m_TempOutputConnectors as IDisposable)?.Dispose();
                m_TempOutputConnectors = null;
            }
        }

        /// <summary>
        /// SortedDictionary.Add throws if a key already exists, so the map must not already hold
        /// these keys.
        /// </summary>
        public virtual void SerializeToMap(SortedDictionary<string, string> map)
        {
            var pos = Location;
            // Written with the invariant culture as "x;y", for example "100.5;50", so it parses
            // the same way on any locale.
            map.Add("position", "" + pos.X.ToString(CultureInfo.InvariantCulture) + ";" + pos.Y.ToString(CultureInfo.InvariantCulture));
            // Stored as bool.ToString text ("True" or "False"), which bool.Parse reads back in
            // SerializeFromMap.
            map.Add("collapsed", "" + Collapsed);
            map.Add("logicalname", LogicalName);
            map.Add("sourcetemplate", SourceTemplate);
        }

        /// <summary>
        /// Any missing key leaves that value unchanged.
        /// </summary>
        public virtual void SerializeFromMap(SortedDictionary<string, string> map)
        {
            if (map.ContainsKey("position"))
            {
                var parts = map["position"].Split(new char[] { ';' });
                // The assert only runs in debug builds; in a release build, text without ';' makes
                // the parts[1] read throw IndexOutOfRangeException.
                Debug.Assert(parts.Length == 2, "Invalid position representation!");
                float x = float.Parse(parts[0], CultureInfo.InvariantCulture);
                float y = float.Parse(parts[1], CultureInfo.InvariantCulture);
                var loc = new PointF(x, y);
                Location = loc;
                // The new rectangle keeps the current size, so only its position changes and
                // BoundsChanged does not fire.
                var bounds = new RectangleF(x, y, Bounds.Size.Width, Bounds.Height);
                Bounds = bounds;
            }
            if (map.ContainsKey("collapsed"))
            {
                var val = map["collapsed"];
                Collapsed = bool.Parse(val);
            }
            if (map.ContainsKey("logicalname"))
            {
                var val = map["logicalname"];
                LogicalName = val;
            }
            if (map.ContainsKey("sourcetemplate"))
            {
                var val = map["sourcetemplate"];
                SourceTemplate = val;
            }
        }

        public virtual void PostSerializing(Dictionary<string, string> values)
        {
        }

        /// <summary>
        /// Every call marks layout dirty; a command is queued only when the node is in a graph, the
        /// property name is non-empty and not Location, and the value changed.
        /// </summary>
        public virtual void OnPropertyChanged(string prop, object oldVal, object newVal)
        {
            m_BoundsDirty = true;
            if (m_ParentGraph != null && !string.IsNullOrEmpty(prop))
            {
                if (prop != "Location")
                {
                    // True when exactly one value is null, or both are non-null and not equal; two
                    // nulls or equal values queue nothing.
                    if (oldVal == null && newVal != null || oldVal != null && newVal != null && !oldVal.Equals(newVal) ||
                        oldVal != null && newVal == null)
                    {
                        var form = m_ParentGraph.FindParentForm();
                        if (form != null)
                        {
                            // The owning form is either the main form or a play window whose Owner
                            // is cast to the main form.
                            MMainDialogForm mainform = form as MMainDialogForm;
                            if (mainform == null)
                            {
                                var child = form as MDialogPlayWindow; 
                                if (child != null)
                                {
                                    mainform = (MMainDialogForm)child.Owner;
                                }
                            }
                            // The command names the property by the node's properties UUID, so
                            // that it can find the node again later.
                            mainform.CommandQueue.AddToQueue(new MPropertyChangeCommand(mainform.ActiveDialog, this.Properties.UUID, prop, oldVal, newVal));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports the old state as the negation of the current one, since the collapse has already
        /// happened when this runs.
        /// </summary>
        public override void OnCollapseChanged()
        {
            OnPropertyChanged("Collapsed", !Collapsed, Collapsed);
        }

        public void InvalidateBounds()
        {
            m_BoundsDirty = true;
        }

        /// <summary>
        /// The properties object gets the first chance; if it accepts the value, the form is
        /// repainted at once, and only otherwise are Collapsed and Location handled here.
        /// </summary>
        public virtual void SetPropertyValue(string prop, object val)
        {
            if (Properties != null && Properties.SetPropertyValue(prop, val))
            {
                var form = ParentGraph.FindParentForm();
                if (form != null)
                {
                    form.Invalidate(true);
                    form.Update();
                }
            }
            else
            {
                if (prop == "Collapsed")
                {
                    var form = ParentGraph.FindParentForm();
                    if (form != null)
                    {
                        form.Refresh();
                    }
                    Collapsed = (bool)val;
                }
                else if (prop == "Location")
                {
                    var form = ParentGraph.FindParentForm();
                    if (form != null)
                    {
                        form.Refresh();
                    }
                    Location = (PointF)val;
                    // The bounds are rebuilt at the new Location with the same size, keeping the
                    // rectangle in step with the position.
                    Bounds = new RectangleF(Location, Bounds.Size);
                }
                else
                {
                    Debug.Assert(true, prop);
                }
                // Old and new are the same value here, so OnPropertyChanged only marks layout
                // dirty and queues no command.
                OnPropertyChanged(prop, val, val);
            }
        }

        protected void raise_OnConstructed()
        {
            // Raised only when a subclass calls it, and skipped when there are no subscribers.
            OnConstructed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Forwards paste handling to the attached properties.
        /// </summary>
        public virtual void OnPasted()
        {
            m_NodeProperties.OnPasted();
        }

        /// <summary>
        /// The flag is NonSerialized, so a deserialized node starts unmarked.
        /// </summary>
        public void MarkDeleting()
        {
            m_Deleting = true;
        }

        public void UnmarkDeleting()
        {
            m_Deleting = false;
        }

        public virtual void StartHover()
        {
        }

        public virtual void EndHover()
        {
        }

        public virtual string GetToolTip()
        {
            return "";
        }

        /// <summary>
        /// Measures only while NameSize is empty, so a cached size is kept; the width is capped at
        /// 150 while the measured height is kept.
        /// </summary>
        protected virtual void CalculateTitleSize(Graphics graphics)
        {
            if (NameSize == SizeF.Empty)
            {
                SizeF measured = graphics.MeasureString(Name, NodeGraphConstants.TitleFont, SizeF.Empty, NodeGraphConstants.TitleMeasureStringFormat);
                NameSize = new SizeF(Math.Min(150f, measured.Width), measured.Height);
            }
        }

        /// <summary>
        /// Header height is 24; an expanded node adds 12+12+12, giving 60. Width is the title width
        /// plus 40, raised to at least 220; with a title capped at 150 that is at most 190, so the
        /// result is 220.
        /// </summary>
        protected virtual SizeF CalculateNodeDimensions(MDialogNodeRenderer renderer, Graphics graphics)
        {
            SizeF size = SizeF.Empty;
            size.Height += 24f;
            if (!Collapsed)
            {
                float bodyHeight = Math.Max(12f, 12f) + 12f + 12f;
                size.Height += bodyHeight;
            }
            int width = Math.Max(12, (int)NameSize.Width + 40);
            size.Width = Math.Max(width, 220);
            return size;
        }

        /// <summary>
        /// Half of the 12-pixel connector is 6. Output connectors go down the right edge and input
        /// connectors down the left, starting 42 pixels below the top and stepping 8 pixels each.
        /// </summary>
        protected virtual void UpdateConnectorBounds(Graphics graphics)
        {
            PointF location = Location;
            int halfSize = (int)Math.Ceiling(12 / 2.0);
            float offset = halfSize;

            // With Location (100,50) and width 220, the first output connector box lands at
            // (314,86) and the next at (314,94).
            var position = new PointF(location.X + Bounds.Width, location.Y + 24f + 12f + offset);
            foreach (var input in Inputs)
            {
                input.Location = new PointF(position.X - offset, position.Y - offset);
                input.Bounds = new RectangleF(input.Location, new SizeF(12f, 12f));
                position = new PointF(position.X, position.Y + 8f);
            }

            position = new PointF(location.X, location.Y + 24f + 12f + offset);
            foreach (var output in Outputs)
            {
                output.Location = new PointF(position.X - offset, position.Y - offset);
                output.Bounds = new RectangleF(output.Location, new SizeF(12f, 12f));
                position = new PointF(position.X, position.Y + 8f);
            }
        }

        /// <summary>
        /// Subclasses override this so that clones keep their own type.
        /// </summary>
        public virtual object Clone()
        {
            return new MDialogNode(this);
        }

        public virtual void OnLosefocus()
        {
        }
        #endregion

    }
}
