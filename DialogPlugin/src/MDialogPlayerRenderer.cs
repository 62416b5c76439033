using System;
using System.Collections.Generic;
using System.Drawing;
using NodeGraph;

namespace AlreRio
{
    /// <summary>
    /// Dialog player specific rendering
    /// </summary>
    public class MDialogPlayerRenderer : MDialogNodeRenderer
    {
        /// <summary>
        /// While this is null, only the normal node rendering is drawn.
        /// </summary>
        private IDialogInstance m_Instance;

        /// <summary>
        /// Set the instance pointer
        /// </summary>
        public void SetInstance(IDialogInstance instance)
        {
            m_Instance = instance;
        }

        /// <summary>
        /// Render dialog and nodes
        /// </summary>
        public override void Render(Graphics graphics, IEnumerable<Node> nodes)
        {
            // paint the normal background
            base.Render(graphics, nodes);

            // paint additional hints for the player environment
            if (m_Instance != null)
            {
                // retrieve instance data
                string uuid = m_Instance.CurrentNode; // faster assignment for testing

                // take evaluated nodes into account
                List<string> evalNodesUUID = new List<string>();

                // retrieve evaluated nodes by UUID to test with hint nodes
                m_Instance.GetConsideredNodes(evalNodesUUID);

                // Every node is cast to MDialogNode, so this renderer must only be given dialog
                // nodes.
                foreach (MDialogNode node in nodes)
                {
                    // get UUID
                    string strUUID = node.Properties.UUID;

                    // The current node takes priority, so it gets white even if it was also
                    // evaluated.
                    if (uuid == strUUID)
                    {
                        // hightlight active node in white
                        RectangleF bounds = node.Bounds;
                        // The outline is inflated 8 px on each side so the 5 px pen sits outside
                        // the node's own border.
                        RectangleF recStroke = System.Drawing.RectangleF.Inflate(bounds, 8.0f, 8.0f);
                        Color penClr = Color.White;
                        graphics.DrawRectangle(new Pen(penClr, 5.0f), (int)recStroke.X, (int)recStroke.Y, (int)recStroke.Width, (int)recStroke.Height);
                    }
                    else if (evalNodesUUID.Contains(strUUID)) // only draw in traveled nodes
                    {
                        // get our node's bounds
                        RectangleF bounds = node.Bounds;
                        RectangleF recStroke = System.Drawing.RectangleF.Inflate(bounds, 8.0f, 8.0f);

                        // hightlight evaluated nodes in their 'color'
                        if (m_Instance.EvaluateNode(strUUID))
                        {
                            Color penClr = Color.Green;
                            graphics.DrawRectangle(new Pen(penClr, 5.0f), (int)recStroke.X, (int)recStroke.Y, (int)recStroke.Width, (int)recStroke.Height);
                        }
                        else
                        {
                            Color penClr = Color.Red;
                            graphics.DrawRectangle(new Pen(penClr, 5.0f), (int)recStroke.X, (int)recStroke.Y, (int)recStroke.Width, (int)recStroke.Height);
                        }
                    }
                }

                // the VM is paused, paint the pause grapic
                if (m_Instance.Paused)
                {
                    // copy we might otherwise mess up editor views
                    graphics.ResetTransform();
                    SizeF sizF = graphics.VisibleClipBounds.Size;
                    float width = sizF.Width;

                    sizF = graphics.VisibleClipBounds.Size;
                    float height = sizF.Height;

                    // we try to be independent of resolution so we'll scale off it
                    float halfW = width * 0.5f;
                    float halfH = height * 0.5f;
                    // Each bar is 60% of the height tall and 5% of the width wide. Example: in an
                    // 800x600 view, bars are 40x360, with tops at y=120.
                    float peakDist = height * 0.6f;
                    float aPeak = width * 0.05f;

                    float peakPeakDist = peakDist + 4.0f;
                    // The white backing is 4 px larger and offset by 2 px, giving a 2 px outline
                    // around each black bar.
                    float aPeakPeak = aPeak + 4.0f;

                    // calculate verticle positions (top and bottom)
                    double yPosition = halfH - (peakDist * 0.5);
                    float yShadow = (float)(yPosition - 2.0);

                    // calculate horizontal positions (left and right)
                    double aOffset = (aPeak * (double)1.1f);
                    double xStart = halfW - aOffset;

                    // draw white top-left pole shadow
                    graphics.FillRectangle(Brushes.White, (float)(xStart - 2.0), yShadow, aPeakPeak, peakPeakDist);

                    // draw black top-left pole
                    float yTop = (float)yPosition;
                    graphics.FillRectangle(Brushes.Black, (float)xStart, yTop, aPeak, peakDist);

                    double xEnd = halfW + aOffset;

                    // draw white top-right pole shadow
                    graphics.FillRectangle(Brushes.White, (float)(xEnd - 2.0), yShadow, aPeakPeak, peakPeakDist);

                    // draw black top-right pole
                    graphics.FillRectangle(Brushes.Black, (float)xEnd, yTop, aPeak, peakDist);
                }
            }
        }
    }
}
