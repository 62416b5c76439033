/*
 * Renders dialog nodes for the node graph. Render first finds the extent of all node locations so
 * it can draw an optional background grid. It then walks the nodes from last to first, refreshing
 * each node's bounds and letting the node paint itself with this renderer when it overlaps the
 * clip area. Painted nodes and their child and parent nodes are collected, and after all nodes are
 * painted their input connections are drawn as straight lines between connector centres. The
 * public helpers for node backgrounds, connectors, separators and text images share one colour
 * rule through CalculateColor, which lightens selected, hovered or merged items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using NodeGraph;

using AlreRio;


namespace AlreRio
{
    public class MDialogNodeRenderer: INodeGraphRenderer
    {
        bool m_DrawGrid = false;

        /// <summary>
        /// Renders the specified sender.
        /// </summary>
        /// <param name="graphics">Graph to render.</param>
        /// <param name="nodes">Node collection to be drawn.</param>
        public virtual void Render(Graphics graphics, IEnumerable<Node> nodes)
        {
            // Holds the nodes whose connections must be drawn; it is a set, so a node reached both
            // as a painted node and as a neighbour is handled once.
            HashSet<Node> connectedNodes = new HashSet<Node>();
            // Reused for every painted node and cleared before each fill.
            List<MDialogNode> parentNodes = new List<MDialogNode>();

            // With no nodes, nothing is painted and the connection pass below iterates an empty
            // set.
            if (nodes.Count() > 0)
            {
                // The extents start from an actual node (the last one), so min and max are always
                // real coordinates rather than zero.
                Node firstNode = nodes.Last();

                float minX = firstNode.Location.X;
                float maxX = firstNode.Location.X;
                float minY = firstNode.Location.Y;
                float maxY = firstNode.Location.Y;

                foreach (Node node in nodes)
                {
                    // Since minX and maxX start equal, a value below minX cannot also exceed maxX,
                    // so checking the max only in the else branch loses nothing.
                    if (node.Location.X < minX)
                    {
                        minX = node.Location.X;
                    }
                    else if (node.Location.X > maxX)
                    {
                        maxX = node.Location.X;
                    }

                    if (node.Location.Y < minY)
                    {
                        minY = node.Location.Y;
                    }

                    if (node.Location.Y > maxY)
                    {
                        maxY = node.Location.Y;
                    }
                }

                // The extent is passed even when grid drawing is off; DrawGrid then returns at
                // once.
                DrawGrid(graphics, minX, minY, maxX, maxY);

                // Walks from last to first, so earlier nodes in the collection are painted later
                // and end up on top where nodes overlap. Every element must be an MDialogNode,
                // because the cast result is used without a null check.
                for (int i = (nodes.Count() - 1); i >= 0; --i)
                {
                    MDialogNode node = nodes.ElementAt<Node>(i) as MDialogNode;
                    // Bounds are refreshed before the visibility test because the test reads
                    // node.Bounds.
                    node.UpdateBounds(this, graphics);

                    RectangleF bounds = node.Bounds;
                    RectangleF renderRect = graphics.ClipBounds;

                    // A node is skipped only when it lies wholly above, below, left or right of
                    // the clip area. Touching an edge counts as visible: Bottom 100 with clip Top
                    // 100 is still painted.
                    if (!(bounds.Bottom < renderRect.Top || bounds.Top > renderRect.Bottom ||
                            bounds.Right < renderRect.Left || bounds.Left > renderRect.Right))
                    {
                        node.OnPaint(this, graphics);

                        // The painted node plus the nodes from GetChildNodes and GetParentNodes
                        // are collected, so a line to a neighbour outside the clip area can still
                        // be drawn.
                        connectedNodes.Add(node);

                        foreach (Node connectedNode in node.GetChildNodes())
                        {
                            connectedNodes.Add(connectedNode);
                        }

                        // Cleared first so the parents of the previous node are not counted again
                        // for this one.
                        parentNodes.Clear();
                        node.GetParentNodes(parentNodes);

                        foreach (MDialogNode parentNode in parentNodes)
                        {
                            connectedNodes.Add(parentNode);
                        }
                    }
                }
            }

            // Connections are drawn only after every node has been painted, so the lines lie on
            // top of node bodies. Only the connections listed on each collected node's inputs are
            // drawn.
            foreach (Node node in connectedNodes)
            {
                RenderInputConnections(graphics, node);
            }
        }

        /// <summary>
        /// Draws a straight line from the centre of the output connector to the point (x, y). On a
        /// collapsed node, the dummy output area is used instead of the connector's own bounds.
        /// </summary>
        public virtual void RenderOutputConnection(Graphics graphics, NodeConnector output, float x, float y, RenderFlag renderFlag)
        {
            if (graphics != null && output != null)
            {
                RectangleF bounds = new RectangleF();

                if (output.Node.Collapsed)
                {
                    bounds = output.Node.DummyOutputBounds;
                }
                else
                {
                    bounds = output.Bounds;
                }

                // Centre of the bounds: Left 10, Right 30, Top 50, Bottom 60 gives (20, 55).
                float x1 = (float)((bounds.Right + bounds.Left) * 0.5);
                float y1 = (float)((bounds.Bottom + bounds.Top) * 0.5);
                float center_x = 0, center_y = 0;

                GraphicsPath connection_path = CreateConnectorLinePath(x1, y1, x, y, out center_x, out center_y, true);
                // The line colour is the default connection colour, lightened when renderFlag has
                // Selected, MouseOverHighlight or Merged.
                Pen pen = new Pen(CalculateColor(NodeGraphConstants.DefaultConnectionColor, renderFlag), 2.0f);

                graphics.DrawPath(pen, connection_path);
            }
        }

        /// <summary>
        /// Mirror of RenderOutputConnection: the line runs from (x, y) to the centre of the input
        /// connector, or of the collapsed node's dummy input area.
        /// </summary>
        public virtual void RenderInputConnection(Graphics graphics, NodeConnector input, float x, float y, RenderFlag renderFlag)
        {
            if (graphics != null && input != null)
            {
                RectangleF bounds = new RectangleF();

                if (input.Node.Collapsed)
                {
                    bounds = input.Node.DummyInputBounds;
                }
                else
                {
                    bounds = input.Bounds;
                }

                float x1 = (float)((bounds.Right + bounds.Left) * 0.5);
                float y1 = (float)((bounds.Bottom + bounds.Top) * 0.5);
                float center_x = 0, center_y = 0;

                GraphicsPath connection_path = CreateConnectorLinePath(x, y, x1, y1, out center_x, out center_y, true);
                Pen pen = new Pen(CalculateColor(NodeGraphConstants.DefaultConnectionColor, renderFlag), 2.0f);

                graphics.DrawPath(pen, connection_path);
            }
        }

        public virtual void RenderInputConnections(Graphics graphics, Node node)
        {
            foreach (var input in node.Inputs)
            {
                // Works on a reversed copy, so connections are drawn in the opposite order of
                // input.Connections and the connector's own list is left unchanged.
                List<NodeConnection> connections_list = new List<NodeConnection>(new List<NodeConnection>(input.Connections));
                connections_list.Reverse();

                foreach (var connection in connections_list)
                {
					// A connection missing either endpoint is skipped rather than drawn.
					if(connection != null)
					{
						if(connection.From != null)
						{
							if(connection.To != null)
							{
								NodeConnector to = connection.To, from = connection.From;
								RectangleF to_bounds = new RectangleF(), from_bounds = new RectangleF();
								
								// A collapsed node shows one dummy circle per side, so its
								// endpoints use the dummy output or input bounds chosen by the
								// connector's type.
								if (to.Node.Collapsed)
								{
									if (to.ConnectorType == ConnectorType.Output)
									{
										to_bounds = to.Node.DummyOutputBounds;
									}
									else
									{
										to_bounds = to.Node.DummyInputBounds;
									}
								}
								else
								{
									to_bounds = to.Bounds;
								}
								
								if (from.Node.Collapsed)
								{
									if (from.ConnectorType == ConnectorType.Output)
									{
										from_bounds = from.Node.DummyOutputBounds;
									}
									else
									{
										from_bounds = from.Node.DummyInputBounds;
									}
								}
								else
								{
									from_bounds = from.Bounds;
								}
								
								// The line joins the centres of the From and To bounds.
								float x = (float)((from_bounds.Right + from_bounds.Left) * 0.5);
								float y = (float)((from_bounds.Bottom + from_bounds.Top) * 0.5);
								float toX = (float)((to_bounds.Right + to_bounds.Left) * 0.5);
								float toY = (float)((to_bounds.Bottom + to_bounds.Top) * 0.5);
								
								RenderConnection(graphics, x, y, toX, toY, connection.RenderFlag);
							}
						}
					}
                }
            }
        }

        /// <summary>
        /// Renders the specified node for the performing the layout.
        /// </summary>
        /// <param name="graphics">Graph to render.</param>
        /// <param name="node">Node to be drawn.</param>
        public virtual void PerformNodeLayout(Graphics graphics, Node node)
        {
            // Only MDialogNode instances are laid out; any other node type is ignored.
            MDialogNode dlgNode = node as MDialogNode;
            if (dlgNode != null)
            {
                dlgNode.UpdateBounds(this, graphics);
            }
        }

        /// <summary>
        /// Creates the connector line path in the form of line.
        /// </summary>
        /// <param name="x1">X co-ordinate of start.</param>
        /// <param name="y1">Y co-ordinate of start.</param>
        /// <param name="x2">X co-ordinate of end.</param>
        /// <param name="y2">Y co-ordinate of end.</param>
        /// <param name="centerX">X co-ordinate of center.</param>
        /// <param name="centerY">Y co-ordinate of center.</param>
        /// <param name="include_arrow">Flag if arrow should be drawn.</param>
        /// <returns></returns>
        public virtual GraphicsPath CreateConnectorLinePath(float x1, float y1, float x2, float y2, out float centerX, out float centerY,
            bool include_arrow)
        {
            // The centre is the midpoint, so (0,0) to (10,20) gives (5,10). The path itself is one
            // straight segment.
            centerX = (float)((x1 + x2) * 0.5);
            centerY = (float)((y1 + y2) * 0.5);

            GraphicsPath path = new GraphicsPath(FillMode.Winding);
            path.AddLine(x1, y1, x2, y2);

            return path;
        }

        /// <summary>
        /// Side length of the square image and layout area used by the text helpers below; it is
        /// virtual, so a subclass can change it.
        /// </summary>
        public virtual int NodeImageSize
        {
            get { return 150; }
        }

        public void RenderNodeBackground(MDialogNode node, Graphics graphics)
        {
            PointF location = node.Location;
            RectangleF bounds = node.Bounds;

            // Builds a rounded rectangle from four 12x12 arcs (radius 6), going clockwise from the
            // top-left, and CloseFigure adds the last side. The first arc uses Location and the
            // rest use Bounds, so Location is expected to equal the top-left of Bounds.
            GraphicsPath roundRect = new GraphicsPath(FillMode.Winding);
            roundRect.AddArc(location.X, location.Y, 12.0f, 12.0f, 180.0f, 90.0f);
            roundRect.AddArc(bounds.Right - 12.0f, bounds.Top, 12.0f, 12.0f, 270.0f, 90.0f);
            roundRect.AddArc(bounds.Right - 12.0f, bounds.Bottom - 12.0f, 12.0f, 12.0f, 0.0f, 90.0f);
            roundRect.AddArc(bounds.Left, bounds.Bottom - 12.0f, 12.0f, 12.0f, 90.0f, 90.0f);
            roundRect.CloseFigure();

            // Select proper color based on RenderFlag of node
            Color fillColor = node.Color;
            // A merged node fills with IndianRed, which CalculateColor then also lightens, since
            // Merged is one of its flags.
            if ((node.RenderFlag & RenderFlag.Merged) != 0)
            {
                fillColor = Color.IndianRed;
            }

            Brush nodeFillBrush = new SolidBrush(CalculateColor(fillColor, node.RenderFlag));
            graphics.FillPath(nodeFillBrush, roundRect);

            Color borderColor = node.BorderColor;

            // The border pen is reused for the title separator line below.
            Pen blackPen = new Pen(CalculateColor(borderColor, node.RenderFlag), 2.0f);
            graphics.DrawPath(blackPen, roundRect);

            // Draw a line seperation if not collapsed
            if (!node.Collapsed)
            {
                // The title band is 24 units high, matching the rectangle the name is drawn into
                // below.
                graphics.DrawLine(blackPen, location.X, location.Y + 24.0f, location.X + bounds.Width, location.Y + 24.0f);
            }

            // Display the node title
            RectangleF boundsBrush = new RectangleF(location.X, location.Y, bounds.Width, 24.0f);
            RectangleF boundsBrushShadow = boundsBrush;

            // The name is laid out across the full node width within the 24-unit band, using the
            // shared title font and format.
            graphics.DrawString(node.Name, NodeGraphConstants.TitleFont, Brushes.Black, boundsBrush, NodeGraphConstants.TitleStringFormat);
        }

        public void RenderNodeConnectors(MDialogNode node, Graphics graphics)
        {
            // An expanded node draws every connector at its own bounds.
            if (!node.Collapsed)
            {
                foreach (var input in node.Inputs)
                {
                    RenderConnector(graphics, input);
                }

                foreach (var output in node.Outputs)
                {
                    RenderConnector(graphics, output);
                }
            }
            else
            {
                // A collapsed node is drawn with at most one dummy circle per side, standing in
                // for all its inputs or outputs.
                bool hasInput = false, hasOutput = false;
                bool isInputConnected = false, isOutputConnected = false;
                NodeConnector foundInput = null;
                NodeConnector foundOutput = null;

                // Only the first input is inspected, so the dummy input is filled only when that
                // first input is connected, and it borrows that input's render flag; outputs below
                // follow the same rule.
                foreach (var input in node.Inputs)
                {
                    isInputConnected = isInputConnected || input.Connected;
                    foundInput = input;
                    hasInput = true;
                    break; // Just Test the First one
                }

                foreach (var output in node.Outputs)
                {
                    isOutputConnected = isOutputConnected || output.Connected;
                    foundOutput = output;
                    hasOutput = true;
                    break; // Just Test the First one
                }

                // Dummy input node
                if (hasInput)
                {
                    // Dummy connectors are created on each call and not kept. Node is set because
                    // RenderConnector reads the node's border colour.
                    NodeConnector dummyInput = new NodeConnector("", ConnectorType.Input);
                    dummyInput.Bounds = node.DummyInputBounds;
                    dummyInput.Node = node;

                    dummyInput.RenderFlag = foundInput.RenderFlag;

                    // The first input's connected state is passed in to decide the fill.
                    RenderConnector(graphics, dummyInput, isInputConnected);
                }

                // Dummy output node
                if (hasOutput)
                {
                    NodeConnector dummyOutput = new NodeConnector("", ConnectorType.Output);
                    dummyOutput.Bounds = node.DummyOutputBounds;
                    dummyOutput.Node = node;

                    dummyOutput.RenderFlag = foundOutput.RenderFlag;

                    RenderConnector(graphics, dummyOutput, isOutputConnected);
                }
            }
        }

        /// <summary>
        /// Draws a full-width line across the node at the given y in graph coordinates, using the
        /// same lightened border colour as the title separator.
        /// </summary>
        public void RenderContentSeparator(MDialogNode node, float y, Graphics graphics)
        {
            PointF location = node.Location;
            RectangleF bounds = node.Bounds;

            Color borderColor = node.BorderColor;
            Pen blackPen = new Pen(CalculateColor(borderColor, node.RenderFlag), 2.0f);

            graphics.DrawLine(blackPen, location.X, y, location.X + bounds.Width, y);
        }

        /// <summary>
        /// Render to see the grid on Editor
        /// </summary>
        /// <param name="drawGrid"></param>
        public void SetDrawGrid(bool drawGrid)
        {
            // Takes effect on the next Render call.
            m_DrawGrid = drawGrid;
        }

        /// <summary>
        /// Draws the grid in the editor
        /// </summary>
        /// <param name="graphics">Graph where the grid lines will be drawn.</param>
        private void DrawGrid(Graphics graphics, float minX, float minY, float maxX, float maxY)
        {
            if (m_DrawGrid == false)
            {
                return;
            }

            // Grid rows are nodeHeight apart and each cell's rectangle is 12 units shorter
            // (lineHeight). Columns are 320 apart and each cell is 220 wide.
            float nodeHeight = (float)(MNodeUIConstants.NODE_BORDER * 3 + 150 + 12 + 12);
            float lineHeight = (float)(MNodeUIConstants.NODE_BORDER * 3 + 150 + 12);

            // The grid extends 35 cells past the node extent on every side; minX 0 and maxX 640
            // give columns -35 to 37, 73 in all.
            int startY = (int)Math.Floor(minY / nodeHeight - 35);
            int startX = (int)Math.Floor(minX / 320.0 - 35);

            int endY = (int)Math.Floor(maxY / nodeHeight + 35);
            int endX = (int)Math.Floor(maxX / 320.0 + 35);

            if (startY == endY)
            {
                startY -= 70;
            }

            if (startX == endX)
            {
                startX -= 70;
            }

            for (int i = startY; i <= endY; ++i)
            {
                for (int j = startX; j <= endX; ++j)
                {
                    // Cell (i, j) starts NODE_BORDER past its row and column origin and is drawn 3
                    // units lower.
                    double left = MNodeUIConstants.NODE_BORDER + j * 320.0;
                    double top = MNodeUIConstants.NODE_BORDER + i * nodeHeight;

                    graphics.DrawRectangle(SystemPens.ControlDark, (float)left, (float)(top + 3), 220.0f, lineHeight);
                }
            }
        }

        /// <summary>
        /// Renders tagged text into a NodeImageSize square bitmap. The text is converted to RTF by
        /// GlobalFunctions.TaggedTextToRtf, with colour tags if addColorTags is set, and drawn over
        /// backColor. The caller owns the returned Bitmap and disposes it.
        /// </summary>
        public Bitmap CreateImageFromHTMLText(String text, Color backColor, bool addColorTags)
        {
            Rectangle rect = new Rectangle(0, 0, this.NodeImageSize, this.NodeImageSize);
            Bitmap image = new System.Drawing.Bitmap(NodeImageSize, NodeImageSize);
            // The Graphics is disposed before the image is returned, so all drawing is finished by
            // then.
            using (Graphics nodeGraphics = System.Drawing.Graphics.FromImage(image))
            {
                nodeGraphics.PageUnit = System.Drawing.GraphicsUnit.Pixel;
                nodeGraphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
                nodeGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                nodeGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                nodeGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                nodeGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;

                // Clear the backcolor
                nodeGraphics.Clear(backColor);

                // Draw the actual text
				String rtfText = GlobalFunctions.TaggedTextToRtf(text, addColorTags);
                Graphics_DrawRtfText.DrawRtfText(nodeGraphics, rtfText, rect, backColor);
            }

            return image;
        }

        public RectangleF GetHTMLTextImageBounds(String text, Graphics graphics)
        {
            RectangleF rtext = new RectangleF();
            Size size = new Size(this.NodeImageSize, this.NodeImageSize);

            // The width is always NodeImageSize, and the height is what the RTF measurement
            // returns for that size; a result of 40 gives a 150x40 rectangle.
            int iHeight = Graphics_DrawRtfText.CalculateRtfTextHeight(GlobalFunctions.TaggedTextToRtf(text, false), size);

            rtext = new RectangleF(0, 0, size.Width, iHeight);

            return rtext;
        }

        /// <summary>
        /// Create a Image from a Text-String with the caption font on a transparent background.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public Bitmap CreateImageFromText(String text)
        {
            // Draws plain text in the caption font on a transparent NodeImageSize square, trimming
            // at a word with an ellipsis when the text does not fit. The caller owns the Bitmap.
            RectangleF rtext = new RectangleF(0, 0, this.NodeImageSize, this.NodeImageSize);

            Bitmap image = new System.Drawing.Bitmap(NodeImageSize, NodeImageSize);
            using (Graphics nodeGraphics = System.Drawing.Graphics.FromImage(image))
            {
                nodeGraphics.PageUnit = System.Drawing.GraphicsUnit.Pixel;
                nodeGraphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
                nodeGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                nodeGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                nodeGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                nodeGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;

                // Clear the backcolor
                Color backcolor = Color.Transparent;
                nodeGraphics.Clear(backcolor);

                StringFormat format = new StringFormat();
                format.Trimming = StringTrimming.EllipsisWord;

                // Draw the actual text
                nodeGraphics.DrawString(text, SystemFonts.CaptionFont, Brushes.Black, rtext, format);
                format.Dispose();
            }

            return image;
        }

        public RectangleF GetTextImageBounds(String text, Graphics graphics)
        {
            RectangleF rtext = new RectangleF();
            SizeF size = new SizeF(this.NodeImageSize, this.NodeImageSize);

            StringFormat format = new StringFormat();
            format.Trimming = StringTrimming.EllipsisWord;

            // Measured with the same font, trimming and layout size as CreateImageFromText, so the
            // result matches what that method draws.
            SizeF stringSize = graphics.MeasureString(text, SystemFonts.CaptionFont, size, format);
            format.Dispose();
            rtext = new RectangleF(0, 0, stringSize.Width, stringSize.Height);

            return rtext;
        }

        public Color CalculateColor(Color origColor, RenderFlag renderFlag)
        {
            Color color = origColor;
            // Selected, hovered or merged items get each channel moved halfway to white, so (100,
            // 0, 200) becomes (177, 127, 227). The three-argument FromArgb makes the result fully
            // opaque.
            if ((renderFlag & (RenderFlag.Selected | RenderFlag.MouseOverHighlight | RenderFlag.Merged)) != 0)
            {
                return Color.FromArgb((color.R + 255) / 2, (color.G + 255) / 2, (color.B + 255) / 2);
            }

            return origColor;
        }

        /// <summary>
        /// Renders the connector.
        /// </summary>
        /// <param name="graphics">Graphics of the rendering.</param>
        /// <param name="nodeConnector">Connector for rendering.</param>
        /// <param name="fillConnection">flag if node should be filled.</param>
        protected void RenderConnector(Graphics graphics, NodeConnector nodeConnector, bool fillConnection)
        {
            RectangleF bounds = nodeConnector.Bounds;
            Color color = nodeConnector.Color;

            // Connected connectors, and dummies forced by fillConnection, are filled with the
            // default connection colour; all others keep their own colour.
            if (nodeConnector.Connected == true || fillConnection == true)
            {
                color = NodeGraphConstants.DefaultConnectionColor;
            }

            Brush blackBrush = new SolidBrush(CalculateColor(color, nodeConnector.RenderFlag));
            graphics.FillEllipse(blackBrush, bounds);

            // The outline uses the owning node's border colour without highlight lightening, so
            // Node must be set.
            Pen blackPen = new Pen(nodeConnector.Node.BorderColor, 2.0f);
            graphics.DrawEllipse(blackPen, bounds);
        }

        protected void RenderConnector(Graphics graphics, NodeConnector nodeConnector)
        {
            // The fill depends only on the connector's own Connected state.
            RenderConnector(graphics, nodeConnector, false);
        }


        /// <summary>
        /// Renders the connection.
        /// </summary>
        /// <param name="graphics">Graphics of the rendering.</param>
        /// <param name="fromX">From X co-ordinate.</param>
        /// <param name="fromY">From Y co-ordinate.</param>
        /// <param name="toX">To X co-ordinate.</param>
        /// <param name="toY">To Y co-ordinate.</param>
        /// <param name="renderFlag">Render flag of the connection.</param>
        protected void RenderConnection(Graphics graphics, float fromX, float fromY,
                                        float toX, float toY, RenderFlag renderFlag)
        {
            // Draws with the same straight path and 2-wide pen as the other connection methods.
            float centerX = 0, centerY = 0;

            GraphicsPath connectionPath = CreateConnectorLinePath(fromX, fromY, toX, toY, out centerX, out centerY, true);
            Pen pen = new Pen(CalculateColor(NodeGraphConstants.DefaultConnectionColor, renderFlag), 2.0f);
            graphics.DrawPath(pen, connectionPath);
        }
    }
}
