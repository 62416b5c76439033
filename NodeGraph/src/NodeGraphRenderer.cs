/*
 * Lays out and draws a node graph with GDI+ through one shared instance. Render visits the nodes
 * in reverse order; for each one it loads the node image if needed, then runs PerformNodeLayout.
 * PerformNodeLayout caches connector and title text sizes, calls MeasureNode to fix the node size
 * and image position, then places connectors along the edges. Render next rebuilds the cached
 * connector-names bitmap when needed and draws the node. Connections are drawn in a second pass,
 * so they lie over all nodes. Highlight colours come from CalculateColor and CalculateBorderColor,
 * and every connection curve comes from CreateConnectorLinePath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using FreeImageAPI;

namespace NodeGraph
{
    /// <summary>
    /// Renders a graph of nodes visually using GDI equipment.
    /// </summary>
    public class NodeGraphRenderer : INodeGraphRenderer
    {
        #region Singleton

        /// <summary>
        /// Created on the first access and returned on every later call. The private constructor
        /// keeps other code from making more instances.
        /// </summary>
        public static NodeGraphRenderer Instance
        {
            get
            {
                if (instance == null)
                    instance = new NodeGraphRenderer();
                return instance;
            }
        }

        private NodeGraphRenderer()
        {
        }

        static NodeGraphRenderer instance;

        #endregion


        #region Node Layout

        /// <summary>
        /// Measures the space it takes to draw a node.
        /// </summary>
        public SizeF MeasureNode(Graphics graphics, Node node)
        {
            // A null node measures as SizeF.Empty instead of throwing.
            if (node == null)
                return SizeF.Empty;

            SizeF size = SizeF.Empty;
            // A collapsed node stays at just the title height; only expanded nodes add the
            // connector area below.
            size.Height = NodeGraphConstants.NodeTitleHeight;

            if (!node.Collapsed)
            {
                // Expanded height is a 12 top margin, plus the taller of the input and output
                // columns, plus 8 between the rows of the longer column, plus a 12 bottom margin.
                // Example: two inputs with name height 15 and one output give 12 + 30 + 8 + 12 =
                // 62. With an image this rises to 96, so the node is 24 + 96 = 120 tall.
                float ypadding = NodeGraphConstants.NodeConnectorHeight;
                float left_height = 0;
                foreach (var input in node.m_Inputs)
                    left_height += Math.Max(input.NameSize.Height, NodeGraphConstants.NodeConnectorHeight);

                float right_height = 0;
                foreach (var output in node.m_Outputs)
                    right_height += Math.Max(output.NameSize.Height, NodeGraphConstants.NodeConnectorHeight);

                ypadding += Math.Max(left_height, right_height);
                // Math.Max with 0 keeps a node with no connectors from subtracting one gap.
                ypadding += Math.Max(Math.Max(node.m_Inputs.Count, node.m_Outputs.Count) - 1, 0) * NodeGraphConstants.NodeConnectorOffset;
                ypadding += NodeGraphConstants.NodeConnectorHeight;

                if (node.Image != null)
                    ypadding = Math.Max(NodeImageSize, ypadding);

                size.Height += ypadding;
            }

            // Width is worked out even for collapsed nodes, so collapsing does not shrink a node
            // horizontally.
            int minWidth = NodeGraphConstants.NodeMinimumWidth;

            // Keeps the name size with the greatest width in each column; the heights are not
            // compared.
            SizeF maxInputSize = SizeF.Empty;
            foreach (var input in node.m_Inputs)
            {
                if (input.NameSize.Width > maxInputSize.Width)
                    maxInputSize = input.NameSize;
            }

            SizeF maxOutputSize = SizeF.Empty;
            foreach (var output in node.m_Outputs)
            {
                if (output.NameSize.Width > maxOutputSize.Width)
                    maxOutputSize = output.NameSize;
            }
            
            // Width is 12, plus the widest input and output names, plus 96 for an image, but never
            // less than the title width plus 40, nor less than 96. Example: names 40 and 30 wide
            // with an image give 12 + 70 + 96 = 178; a 60-wide title needs only 100, so the width
            // is 178.
            int spacing = NodeGraphConstants.NodeConnectorHeight;
            spacing += (int)(maxInputSize.Width + maxOutputSize.Width + NodeGraphConstants.NodeInputOutputSpacing);

            if (node.Image != null)
                spacing += NodeImageSize;

            spacing = (int)Math.Max(spacing, node.NameSize.Width + 40f);

            size.Width = Math.Max(spacing, minWidth);

            // The image starts 6 in from the left edge, past the widest output name, since output
            // names are drawn from the left edge inward. It is centred vertically below the title:
            // for a 120-tall node, 24 + 96/2 - 48 puts its top right on the title line. This is
            // set as a side effect, so MeasureNode must run before RenderNode draws the image.
            node.ImageLocation = new PointF(node.Location.X + 6f + maxOutputSize.Width + NodeGraphConstants.NodeInputOutputSpacing, node.Location.Y + NodeGraphConstants.NodeTitleHeight + (size.Height - NodeGraphConstants.NodeTitleHeight) / 2 - NodeImageSize / 2f);

            return size;
        }

        void CalculateConnectorNameSize(Graphics graphics, NodeConnector connector)
        {
            // Measured once and cached. A non-empty NameSize is kept, so a renamed connector keeps
            // its old size until NameSize is reset to SizeF.Empty.
            if (connector.NameSize == SizeF.Empty)
            {
                SizeF layoutSize = new SizeF(NodeGraphConstants.NodeConnectorMaxWidth, 0);
                int charactersFitted, linesFilled;
                // Measured inside a 250-wide area so a long name can take several lines. Height is
                // the caption font height times the lines filled, and width is capped at 250.
                var size = graphics.MeasureString(connector.Name, SystemFonts.CaptionFont, layoutSize, null, out charactersFitted, out linesFilled);

                connector.NameSize = new SizeF(Math.Min(size.Width, NodeGraphConstants.NodeConnectorMaxWidth), SystemFonts.CaptionFont.Height * linesFilled);
            }
        }

        void CalculateNodeNameSize(Graphics graphics, Node node)
        {
            if (node.NameSize == SizeF.Empty)
            {
                // Measured with no layout limit and no trimming to get the full width, then capped
                // at 150. Like connector names, the title is cached until NameSize is reset to
                // SizeF.Empty.
                var size = graphics.MeasureString(node.Name, NodeGraphConstants.TitleFont, SizeF.Empty, NodeGraphConstants.TitleMeasureStringFormat);
                var width = Math.Min(NodeGraphConstants.TitleMaximumWidth, size.Width);

                node.NameSize = new SizeF(width, size.Height);
            }
        }

        public void PerformNodeLayout(Graphics graphics, Node node)
        {
            // A null node is ignored.
            if (node == null)
                return;

            // Text sizes must be known before MeasureNode, which reads NameSize for both heights
            // and widths.
            foreach (var input in node.m_Inputs)
            {
                CalculateConnectorNameSize(graphics, input);
            }

            foreach (var output in node.m_Outputs)
            {
                CalculateConnectorNameSize(graphics, output);
            }

            CalculateNodeNameSize(graphics, node);

            SizeF nodeSize = MeasureNode(graphics, node);

            if(node.Collapsed)
            {
                // A collapsed node gets one 12x12 substitute connector per side, centred on the
                // title's vertical middle (12 - 6 from the top). Inputs sit on the right edge and
                // outputs on the left, as the real connectors do.
                node.DummyInputBounds = new RectangleF(node.Location.X + node.Bounds.Width - 6, node.Location.Y + (NodeGraphConstants.NodeTitleHeight / 2) - 6, 12, 12);
                node.DummyOutputBounds = new RectangleF(node.Location.X - 6, node.Location.Y + (NodeGraphConstants.NodeTitleHeight / 2) - 6, 12, 12);
            }
            else
            {
                node.DummyInputBounds = Rectangle.Empty;
                node.DummyOutputBounds = Rectangle.Empty;
            }

            var orgLocation = node.Location;

            // Bounds is rebuilt from the current Location on every layout, so moving a node only
            // needs Location to change.
            node.Bounds = new RectangleF(orgLocation, nodeSize);

            // Half the connector diameter, 6. It turns a connector's centre point into its
            // top-left corner.
            int radiusOffset = (int)Math.Ceiling((float)(NodeGraphConstants.NodeConnectorHeight / 2f));

            // Inputs are centred on the node's right edge. The first centre is 24 + 12 + 6 = 42
            // below the top, and each next one is lower by that connector's name height plus 8.
            PointF inputPoint = new PointF(orgLocation.X + node.Bounds.Width, orgLocation.Y + NodeGraphConstants.NodeTitleHeight + NodeGraphConstants.NodeConnectorHeight + radiusOffset);

            foreach (var input in node.m_Inputs)
            {
                input.Location = new PointF(inputPoint.X - radiusOffset, inputPoint.Y - radiusOffset);
                input.Bounds = new RectangleF(input.Location, new SizeF(NodeGraphConstants.NodeConnectorHeight, NodeGraphConstants.NodeConnectorHeight));

                inputPoint = new PointF(inputPoint.X, inputPoint.Y + input.NameSize.Height + NodeGraphConstants.NodeConnectorOffset);
            }

            // Outputs follow the same vertical steps, centred on the node's left edge.
            PointF outputPoint = new PointF(orgLocation.X, orgLocation.Y + NodeGraphConstants.NodeTitleHeight + NodeGraphConstants.NodeConnectorHeight + radiusOffset);

            foreach (var output in node.m_Outputs)
            {
                output.Location = new PointF(outputPoint.X - radiusOffset, outputPoint.Y - radiusOffset);
                output.Bounds = new RectangleF(output.Location, new SizeF(NodeGraphConstants.NodeConnectorHeight, NodeGraphConstants.NodeConnectorHeight));

                outputPoint = new PointF(outputPoint.X, outputPoint.Y + output.NameSize.Height + NodeGraphConstants.NodeConnectorOffset);
            }
        }

        #endregion


        #region Node Rendering

        public void Render(Graphics graphics, IEnumerable<Node> nodes)
        {
            // Nodes are visited in reverse, so the first node in the sequence is painted last and
            // ends up on top.
            foreach (Node node in nodes.Reverse())
            {
                if(node.Image == null)
                    CreateNodeImage(node);

                PerformNodeLayout(graphics, node);

                if(node.ConnectorNamesImage == null || node.RefreshConnectorNamesImage)
                    CreateConnectorNamesImage(graphics, node);

                RenderNode(graphics, node);
            }

            // A second pass, so connection curves are drawn over every node instead of being
            // hidden by nodes painted later.
            foreach (Node node in nodes.Reverse())
            {
                RenderInputConnections(graphics, node);
            }
        }

        public void RenderNode(Graphics graphics, Node node)
        {
            PointF location = node.Bounds.Location;
            RectangleF bounds = node.Bounds;

            int radius = NodeGraphConstants.NodeCornerSize;

            // Nodes lying wholly outside the clip area are skipped, with no outline, title or
            // connectors drawn.
            if(bounds.Bottom < graphics.ClipBounds.Top ||
                bounds.Top > graphics.ClipBounds.Bottom ||
                   bounds.Right < graphics.ClipBounds.Left ||
                        bounds.Left > graphics.ClipBounds.Right)
                        return;


            // The rounded outline is four 90-degree arcs of diameter 12, one per corner, clockwise
            // from the top-left. The path joins consecutive arcs with straight edges, and
            // CloseFigure closes the last gap.
            using (GraphicsPath path = new GraphicsPath(FillMode.Winding))
            {
                path.AddArc(location.X, location.Y, radius, radius, 180, 90);
                path.AddArc(bounds.Right - radius, bounds.Top, radius, radius, 270, 90);
                path.AddArc(bounds.Right - radius, bounds.Bottom - radius, radius, radius, 0, 90);
                path.AddArc(bounds.Left, bounds.Bottom - radius, radius, radius, 90, 90);
                path.CloseFigure();

                // The fill is lightened toward white while the node is hovered, dragged or
                // focused.
                using (var path_brush = new SolidBrush(CalculateColor(node.Color, node.RenderFlag)))
                {
                    graphics.FillPath(path_brush, path);
                }

                // Drawn only for expanded nodes, at the position MeasureNode stored.
                if(node.Image != null && !node.Collapsed)
                {
                    var size = (float)NodeImageSize;
                    float x = node.ImageLocation.X;
                    float y = node.ImageLocation.Y;

                    RectangleF destRect = new RectangleF(x, y, size, size);

                    graphics.DrawImage(node.Image, destRect);
                }

                // The border turns white when focused. Expanded nodes also get a line under the
                // title band.
                using (Pen pen = new Pen(CalculateBorderColor(node.BorderColor, node.RenderFlag), NodeGraphConstants.NodeBorderThickness))
                {
                    graphics.DrawPath(pen, path);

                    if(!node.Collapsed)
                        graphics.DrawLine(pen, node.Location.X, node.Location.Y + NodeGraphConstants.NodeTitleHeight, node.Location.X + node.Bounds.Width, node.Location.Y + NodeGraphConstants.NodeTitleHeight);
                }
            }


            RectangleF title_rect = new RectangleF(location.X, location.Y, bounds.Width, NodeGraphConstants.NodeTitleHeight);
            // The title is centred in the title band and ends with an ellipsis if it is wider than
            // the node.
            graphics.DrawString(node.Name, NodeGraphConstants.TitleFont, Brushes.Black, title_rect, NodeGraphConstants.TitleStringFormat);


            if(!node.Collapsed)
            {
                foreach (var input in node.m_Inputs)
                    RenderConnector(graphics, input);

                foreach (var output in node.m_Outputs)
                    RenderConnector(graphics, output);

                // Names come from the cached bitmap laid over the node. They are skipped once the
                // transform's first matrix element (the horizontal scale when not rotated) is 0.4
                // or less, which hides them when zoomed far out.
                if (node.ConnectorNamesImage != null && graphics.Transform.Elements[0] > 0.4f)
                    graphics.DrawImage(node.ConnectorNamesImage, node.Bounds);
            }
            else
            {
                // For a collapsed node, temporary unnamed connectors are drawn at the substitute
                // bounds, one per side that has any connector. They are not added to the node's
                // lists and exist only for this draw.
                if (node.m_Inputs.Count > 0)
                {
                    var input = new NodeConnector(string.Empty, ConnectorType.Input);
                    input.Bounds = node.DummyInputBounds;
                    input.Node = node;

                    RenderConnector(graphics, input);
                }

                if (node.m_Outputs.Count > 0)
                {
                    var output = new NodeConnector(string.Empty, ConnectorType.Output);
                    output.Bounds = node.DummyOutputBounds;
                    output.Node = node;

                    RenderConnector(graphics, output);
                }
            }
        }

        public void RenderConnector(Graphics graphics, NodeConnector nodeConnector)
        {
            RectangleF bounds = nodeConnector.Bounds;
            RenderFlag flag = nodeConnector.RenderFlag;
            Color color = nodeConnector.Color;
            // A connected connector takes the connection colour instead of its own. The hover,
            // drag or focus lightening is applied next, then halving for disabled connectors.
            // Example: DarkOrange (255,140,0) lightened is (255,197,127), and disabled it becomes
            // (127,98,63).
            if (nodeConnector.Connected)
                color = NodeGraphConstants.DefaultConnectionColor;
            color = CalculateColor(color, flag);

            if (!nodeConnector.Enabled)
                color = Color.FromArgb(color.R / 2, color.G / 2, color.B / 2);

            using (SolidBrush brush = new SolidBrush(color))
            {
                graphics.FillEllipse(brush, bounds);
            }

            // The outline uses the owning node's border colour, so Node must be set, as it is for
            // the temporary collapsed connectors.
            Color color2 = nodeConnector.Node.BorderColor;
            if (!nodeConnector.Enabled)
                color2 = Color.FromArgb(color2.R / 2, color2.G / 2, color2.B / 2);

            using (Pen pen = new Pen(color2, NodeGraphConstants.NodeBorderThickness))
            {
                graphics.DrawEllipse(pen, bounds);
            }
        }

        void CreateNodeImage(Node node)
        {
            // With no file name, or when the Exists check on it fails, any earlier image is
            // disposed and Image is left null.
            if (node.ImageFileName == null ||
                node.ImageFileName == string.Empty ||
                BelraLor.IO.File.Exists((BelraLor.Path)node.ImageFileName) == false)
            {
                if (node.Image != null)
                {
                    node.Image.Dispose();
                    node.Image = null;
                }

                return;
            }

            try
            {
                FIBITMAP original_fi_bitmap = FIBITMAP.Zero;
                FIBITMAP resized_fi_bitmap = FIBITMAP.Zero;
                FIBITMAP fi_bitmap = FIBITMAP.Zero;

                FREE_IMAGE_FORMAT format = FREE_IMAGE_FORMAT.FIF_UNKNOWN;
                // FIF_UNKNOWN lets LoadEx detect the format from the file and report it back
                // through format.
                original_fi_bitmap = FreeImage.LoadEx(node.ImageFileName, FREE_IMAGE_LOAD_FLAGS.DEFAULT, ref format);
                if (original_fi_bitmap.IsNull == false)
                {
                    int size = NodeGraphConstants.NodeImageSize;
                    // The image is rescaled to 96x96 with the Catmull-Rom filter whatever its
                    // aspect ratio, then converted to 24 bits per pixel before being turned into a
                    // GDI+ Bitmap. The three FreeImage bitmaps are unloaded afterwards.
                    resized_fi_bitmap = FreeImage.Rescale(original_fi_bitmap, size, size, FREE_IMAGE_FILTER.FILTER_CATMULLROM);
                    fi_bitmap = FreeImage.ConvertTo24Bits(resized_fi_bitmap);
                    node.Image = FreeImage.GetBitmap(fi_bitmap);

                    FreeImage.UnloadEx(ref original_fi_bitmap);
                    FreeImage.UnloadEx(ref resized_fi_bitmap);
                    FreeImage.UnloadEx(ref fi_bitmap);
                }
                else
                {
                    node.Image = null;
                }
            }
            catch (Exception)
            {
                // Any failure during loading leaves Image null, so Render tries again on the next
                // call.
                node.Image = null;
            }
        }

        void RenderConnectorName(Graphics graphics, NodeConnector nodeConnector)
        {
            RectangleF nodeBounds = nodeConnector.Node.Bounds;
            RectangleF bounds = nodeConnector.Bounds;
            RenderFlag flag = nodeConnector.RenderFlag;
            var name = nodeConnector.Name;

            // Coordinates are relative to the node's top-left because the text goes into a
            // node-sized bitmap. An input name ends at its connector's left side, so it extends
            // inward from the right edge.
            if (nodeConnector.ConnectorType == ConnectorType.Input)
            {
                RectangleF name_rect = new RectangleF(
                    bounds.Location.X - nodeConnector.NameSize.Width - nodeBounds.Location.X,
                    bounds.Location.Y - nodeBounds.Location.Y,
                    nodeConnector.NameSize.Width,
                    nodeConnector.NameSize.Height
                    );
                graphics.DrawString(name, SystemFonts.CaptionFont, Brushes.Black, name_rect);
            }
            else if(nodeConnector.ConnectorType == ConnectorType.Output)
            {
                // An output name starts at its connector's right side and is raised by 15% of the
                // name height.
                RectangleF name_rect = new RectangleF(
                    bounds.Location.X + bounds.Width - nodeBounds.Location.X,
                    bounds.Location.Y - nodeConnector.NameSize.Height * 0.15f - nodeBounds.Location.Y,
                    nodeConnector.NameSize.Width,
                    nodeConnector.NameSize.Height
                    );
                graphics.DrawString(name, SystemFonts.CaptionFont, Brushes.Black, name_rect);
            }
        }

        void CreateConnectorNamesImage(Graphics graphics, Node node)
        {
            // The previous bitmap is disposed before a new one replaces it.
            if (node.ConnectorNamesImage != null)
                node.ConnectorNamesImage.Dispose();

            // Sized to the node bounds truncated to whole pixels, so layout must have run first.
            // RenderNode later stretches it over node.Bounds.
            var image = new Bitmap((int)node.Bounds.Width, (int)node.Bounds.Height);

            var namesGraphics = Graphics.FromImage(image);
            namesGraphics.PageUnit = GraphicsUnit.Pixel;
            namesGraphics.CompositingQuality = CompositingQuality.HighSpeed;
            namesGraphics.InterpolationMode  = InterpolationMode.NearestNeighbor;
            namesGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            namesGraphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
            namesGraphics.PixelOffsetMode = PixelOffsetMode.None;

            // A transparent background means only the text covers the node fill when the bitmap is
            // drawn.
            namesGraphics.Clear(Color.Transparent);

            foreach (var input in node.m_Inputs)
                RenderConnectorName(namesGraphics, input);

            foreach (var output in node.m_Outputs)
                RenderConnectorName(namesGraphics, output);

            node.ConnectorNamesImage = image;

            namesGraphics.Dispose();
        }

        #endregion


        #region Connection Management

        public GraphicsPath CreateConnectorLinePath(float x1, float y1, float x2, float y2, out float centerX, out float centerY, bool include_arrow)
        {
            // The midpoint of the two ends is returned through the out parameters.
            centerX = (x1 + x2) / 2;
            centerY = (y1 + y2) / 2;

            float offset;

            // The control offset is always negative after the clamp below. Going left (x1 300, x2
            // 100), it is half the distance, -100. Going right (x1 100, x2 300), it is minus the
            // whole distance, -200.
            if (x1 > x2)
                offset = (x2 - x1) / 2f;
            else
                offset = -(x2 - x1);

            // Offsets within 40 of zero become -40, so even close or vertically aligned ends get a
            // visible bend.
            if (Math.Abs(offset) <= 40)
                offset = -40;

            var path = new GraphicsPath(FillMode.Winding);
            // The first control point is left of the start and the second is right of the end.
            // Example: from (100,y1) to (300,y2) uses controls at x -100 and 500, so the curve
            // leaves the start leftward and enters the end from the right.
            path.AddBezier(new PointF(x1, y1), new PointF(x1 + offset, y1), new PointF(x2 - offset, y2), new PointF(x2, y2));

            return path;
        }

        /// <summary>
        /// Draws from an arbitrary point (x, y) to an input's centre, using the collapsed node's
        /// substitute input bounds when needed. A null graphics or input draws nothing.
        /// </summary>
        public void RenderInputConnection(Graphics graphics, NodeConnector input, float x, float y, RenderFlag renderFlag)
        {
            if (graphics == null || input == null)
                return;

            RectangleF inputBounds;

            if (input.Node.Collapsed)
                inputBounds = input.Node.DummyInputBounds;
            else
                inputBounds = input.Bounds;

            var ox = (inputBounds.Left + inputBounds.Right) / 2;
            var oy = (inputBounds.Top + inputBounds.Bottom) / 2;

            this.RenderConnection(graphics, x, y, ox, oy, renderFlag);
        }

        /// <summary>
        /// The mirror of RenderInputConnection: it goes from an output's centre (or the collapsed
        /// substitute) to (x, y).
        /// </summary>
        public void RenderOutputConnection(Graphics graphics, NodeConnector output, float x, float y, RenderFlag renderFlag)
        {
            if (graphics == null || output == null)
                return;

            RectangleF outputBounds;

            if (output.Node.Collapsed)
                outputBounds = output.Node.DummyOutputBounds;
            else
                outputBounds = output.Bounds;

            var ox = (outputBounds.Left + outputBounds.Right) / 2;
            var oy = (outputBounds.Top + outputBounds.Bottom) / 2;

            this.RenderConnection(graphics, ox, oy, x, y, renderFlag);
        }

        /// <summary>
        /// Every connection line uses the default connection colour, lightened according to the
        /// given flag.
        /// </summary>
        public void RenderConnection(Graphics graphics, float fromX, float fromY, float toX, float toY, RenderFlag renderFlag)
        {
            float cx, cy;
            using (var path = this.CreateConnectorLinePath(fromX, fromY, toX, toY, out cx, out cy, true))
            {
                using (Pen pen = new Pen(CalculateColor(NodeGraphConstants.DefaultConnectionColor, renderFlag), NodeGraphConstants.ConnectionThickness))
                {
                    graphics.DrawPath(pen, path);
                }
            }
        }

        /// <summary>
        /// Draws every incoming connection of each input, last one first, and skips connections
        /// missing either end. Endpoints are connector centres, with collapsed nodes' substitute
        /// bounds used instead, and each line takes its connection's own RenderFlag.
        /// </summary>
        public void RenderInputConnections(Graphics graphics, Node node)
        {
            foreach (var input in node.m_Inputs)
            {
                foreach (var connector in Enumerable.Reverse<NodeConnection>(input.m_Connections))
                {
                    if (connector != null && connector.From != null && connector.To != null)
                    {
                        var toConnector = connector.To;
                        var fromConnector = connector.From;

                        RectangleF toBounds;
                        if (toConnector.Node.Collapsed)
                            toBounds = toConnector.Node.DummyInputBounds;
                        else
                            toBounds = toConnector.Bounds;

                        RectangleF fromBounds;
                        if (fromConnector.Node.Collapsed)
                            fromBounds = fromConnector.Node.DummyOutputBounds;
                        else
                            fromBounds = fromConnector.Bounds;

                        var fromX = (fromBounds.Left + fromBounds.Right) / 2;
                        var fromY = (fromBounds.Top + fromBounds.Bottom) / 2;

                        var toX = (toBounds.Left + toBounds.Right) / 2;
                        var toY = (toBounds.Top + toBounds.Bottom) / 2;

                        this.RenderConnection(graphics, fromX, fromY, toX, toY, connector.RenderFlag);
                    }
                }
            }
        }

        #endregion


        #region Helper Methods

        /// <summary>
        /// Calculates the target color of a given ... if affected by any possible NodeRenderFlag.
        /// </summary>
        Color CalculateColor(Color originalColor, RenderFlag renderFlag)
        {
            // Hover, dragging or focus blends each channel halfway to white, so Gray (128,128,128)
            // becomes (191,191,191), and the blended colour is opaque. Other flags, Connected
            // included, leave the colour unchanged.
            Color color = originalColor;

            if ((renderFlag & (RenderFlag.Hover | RenderFlag.Dragging | RenderFlag.Focus)) > 0)
            {
                return Color.FromArgb((color.R + 255) / 2, (color.G + 255) / 2, (color.B + 255) / 2);
            }

            return color;
        }

        /// <summary>
        /// Calculates the target color of a given ... if affected by any possible NodeRenderFlag.
        /// </summary>
        Color CalculateBorderColor(Color originalColor, RenderFlag renderFlag)
        {
            Color color = originalColor;

            // Only focus changes the border, making it white; hover and dragging keep the
            // original.
            if ((renderFlag & RenderFlag.Focus) > 0)
            {
                color = Color.White;
            }

            return color;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Exposes the shared image size constant through the instance; MeasureNode and RenderNode
        /// read it here.
        /// </summary>
        public int NodeImageSize
        {
            get
            {
                return NodeGraphConstants.NodeImageSize;
            }
        }

        #endregion
    }
}
