/*
 * Declares the layout and drawing operations a node graph renderer provides: drawing a set of
 * nodes, drawing a connection between a connector and an arbitrary point, drawing a node's
 * incoming connections, laying out one node, and building the curve path between two points.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace NodeGraph
{
    /// <summary>
    /// An interface for a graph of nodes renderer.
    /// </summary>
    public interface INodeGraphRenderer
    {
        void Render(Graphics graphics, IEnumerable<Node> nodes);
        void RenderOutputConnection(Graphics graphics, NodeConnector output, float x, float y, RenderFlag renderFlag); 
        void RenderInputConnection(Graphics graphics, NodeConnector input, float x, float y, RenderFlag renderFlag);
        void RenderInputConnections(Graphics graphics, Node node);
        void PerformNodeLayout(Graphics graphics, Node node);
        GraphicsPath CreateConnectorLinePath(float x1, float y1, float x2, float y2, out float centerX, out float centerY, bool include_arrow);
    }
}
