/*
 * Renders the dialog graph as the base renderer does, then draws a frame around each node that
 * differs from a second dialog, matched by UUID. A node absent from that dialog gets an orange
 * frame, and one whose properties differ gets blue. With moved-node display on, a node with equal
 * properties but another location gets purple. Until SetDiffDialog supplies a dialog, the output
 * equals the base rendering.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using NodeGraph;

namespace AlreRio
{
    public class MDialogDiffRenderer: MDialogNodeRenderer
    {
        bool m_bShowMovedNodes = false;
        /// <summary>
        /// Other version that nodes are compared against; while it is null, Render adds no frames.
        /// </summary>
        IDialog m_DiffDialog = null;
        Color m_DiffColor = Color.Orange;

        /// <summary>showMovedNodes: nodes whose position differs from the other version are marked too.</summary>
        public MDialogDiffRenderer(bool showMovedNodes)
        {
            m_bShowMovedNodes = showMovedNodes;
        }

        public void SetDiffDialog(IDialog diffDialog)
        {
            m_DiffDialog = diffDialog;
        }

        public override void Render(Graphics graphics, IEnumerable<Node> nodes)
        {
            base.Render(graphics, nodes);
            if (m_DiffDialog != null)
            {
                // Every node passed in must be an MDialogNode, since the loop casts each element.
                // The checks run in order, so a node that both changed and moved is framed only in
                // blue.
                foreach (MDialogNode node in nodes)
                {
                    string uuid = node.Properties.UUID;
                    MDialogNode diffNode = m_DiffDialog.GetNodeByUUID(uuid);

                    if (diffNode == null)
                    {
                        // Node was added.
                        DrawRectangle(graphics, node, m_DiffColor);
                    }
                    else if (diffNode.Properties.Equals(node.Properties) == false)
                    {
                        // Node was changed.
                        Color color = Color.Blue;
                        DrawRectangle(graphics, node, color);
                    }
                    else if (m_bShowMovedNodes == true)
                    {
                        if (node.Location.Equals(diffNode.Location) == false)
                        {
                            // Node was moved.
                            Color color = Color.Purple;
                            DrawRectangle(graphics, node, color);
                        }
                    }
                }
            }
        }

        public bool ShowMovedNodes
        {
            get { return m_bShowMovedNodes; }
            set { m_bShowMovedNodes = value; }
        }

        private void DrawRectangle(Graphics graphics, MDialogNode node, Color color)
        {
            RectangleF nodeBounds = node.Bounds;
            RectangleF bigBounds = nodeBounds;
            // Grows the rectangle by 8 on every side, so a node at (10,20) sized 100x40 gets a
            // frame at (2,12) sized 116x56, drawn outside the node body; the coordinates are then
            // truncated to integers.
            bigBounds = RectangleF.Inflate(nodeBounds, 8, 8);

            graphics.DrawRectangle(new Pen(color, 5), (int)bigBounds.X, (int)bigBounds.Y,
                (int)bigBounds.Width, (int)bigBounds.Height);
        }
    }
}
