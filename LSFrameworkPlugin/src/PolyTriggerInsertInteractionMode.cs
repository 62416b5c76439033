/*
 * Inserts control points into a poly trigger's closed outline on the edge nearest the mouse. Every
 * mouse move walks all edges, from each point to the next and from the last back to the first. It
 * highlights the two endpoints of the closest edge and stores in m_InsertIndex where a new point
 * would go. A select click then inserts at the mouse's world position using that stored index, so
 * the click depends on an earlier move having set it.
 */
using BelraLor;
using System;

using System.Windows.Forms;
using System.Drawing;

using ls;
using AlnoTix;
using System.Reflection;
using System.Resources;

using Vector3 = BelraLor.Vector3;

namespace DortaLor
{
    /// <summary>
    /// Poly Trigger Insert Interaction Mode.
    /// </summary>
    public class PolyTriggerInsertInteractionMode : PolyTriggerInteractionMode
    {
        /// <summary>
        /// Index where new control point will be inserted.
        /// </summary>
        int m_InsertIndex;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="senderToListenTo">Object to listen to.</param>
        public PolyTriggerInsertInteractionMode(object senderToListenTo)
            : base(senderToListenTo) 
        {
            // Until the first mouse move computes an edge, a click inserts at index 0.
            m_InsertIndex = 0;

            // load icon
            Assembly assembly = Assembly.GetExecutingAssembly();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager("LSFrameworkPlugin.Icons", assembly);
            m_Icon = (Bitmap)resources.GetObject("PolyTrigger_Insert");
            m_Name = "Poly Trigger - Insert";
            m_Tooltip = "Insert Control Points";
        }

        /// <summary>
        /// Mouse down event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event parameters.</param>
        public override void MouseDown(object sender, MouseEventArgs e)
        {
            IControlScheme scheme = ToolFramework.Instance.CurrentControlScheme;
            if (e.Button == scheme.SelectButton)
            {
                InsertControlPoint(m_InsertIndex, GetMouseWorldPosition(e.Location.X, e.Location.Y), true);
            }
        }

        /// <summary>
        /// Mouse move event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event parameters.</param>
        public override unsafe void MouseMove(object sender, MouseEventArgs e)
        {
            Vector3 pos = GetMouseWorldPosition(e.Location.X, e.Location.Y);
            // When no world position comes back, the previous insert index and highlights stay as
            // they are.
            if (pos != null)
            {
                // find the two nearby control points to the mouse
                float closestDistance = Single.MaxValue;
                // With an empty list the loop never runs, cp1 and cp2 stay 0, and the insert index
                // ends up 0; the Count check after the loop keeps the selection step from indexing
                // into the empty list.
                int cp1 = 0;
                int cp2 = 0;

                int i = 0;
                while (i < m_ControlPoints.Count)
                {
                    // Highlights from the previous move are cleared as each point is visited; only
                    // the winning edge's endpoints are selected again after the loop.
                    if (m_ControlPoints[i].Selected)
                        m_ControlPoints[i].UnSelect();

                    // The last point pairs with point 0, so the closing edge of the outline is
                    // checked too.
                    int endId = i + 1;
                    if (i + 1 == m_ControlPoints.Count)
                        endId = 0;

                    Vector3 start = new Vector3((*((MoveableObject*)m_ControlPoints[i].Shape.Shape)).position.x,
                             (*((MoveableObject*)m_ControlPoints[i].Shape.Shape)).position.y,
                             (*((MoveableObject*)m_ControlPoints[i].Shape.Shape)).position.z);
                    Vector3 end = new Vector3((*((MoveableObject*)m_ControlPoints[endId].Shape.Shape)).position.x,
                             (*((MoveableObject*)m_ControlPoints[endId].Shape.Shape)).position.y,
                             (*((MoveableObject*)m_ControlPoints[endId].Shape.Shape)).position.z);

                    float distance = DistancePointToLine(pos, start, end, true);
                    // Equal distances arise when the mouse is nearest a corner shared by two
                    // edges, since both segments clamp to that point. The tie goes to the edge
                    // whose endpoints span the wider angle seen from the mouse: a smaller cosine
                    // dott beats the current best's dot.
                    if (Math.Abs(distance - closestDistance) < 0.001f)
                    {
                        Vector3 st2 = new Vector3((*((MoveableObject*)m_ControlPoints[cp1].Shape.Shape)).position.x,
                           (*((MoveableObject*)m_ControlPoints[cp1].Shape.Shape)).position.y,
                           (*((MoveableObject*)m_ControlPoints[cp1].Shape.Shape)).position.z);
                        Vector3 en2 = new Vector3((*((MoveableObject*)m_ControlPoints[cp2].Shape.Shape)).position.x,
                           (*((MoveableObject*)m_ControlPoints[cp2].Shape.Shape)).position.y,
                           (*((MoveableObject*)m_ControlPoints[cp2].Shape.Shape)).position.z);

                        Vector3 target1 = Vector3.Normalize(st2 - pos);
                        Vector3 target2 = Vector3.Normalize(en2 - pos);

                        float dot = target1.Dot(target2);

                        Vector3 org = Vector3.Normalize(start - pos);
                        Vector3 targ = Vector3.Normalize(end - pos);

                        float dott = org.Dot(targ);
                        if (dott < dot)
                        {
                            closestDistance = distance;
                            cp1 = i;
                            cp2 = endId;
                        }
                    }
                    else if (distance < closestDistance)
                    {
                        closestDistance = distance;
                        cp1 = i;
                        cp2 = endId;
                    }
                    i++;
                }

                // The closing edge pairs the last point with 0, so its difference is Count - 1 and
                // the point is appended: with 4 points, edge (3, 0) gives index 4. Otherwise the
                // later endpoint's index is used, so edge (1, 2) inserts at 2, between points 1
                // and 2. With 2 points both edges differ by 1, so the index is 2.
                if (Math.Abs(cp1 - cp2) == m_ControlPoints.Count - 1)
                    m_InsertIndex = m_ControlPoints.Count;
                else
                {
                    int val = 0;
                    if (cp1 > cp2)
                        val = cp1;
                    else
                        val = cp2;

                    m_InsertIndex = val;
                }

                if (m_ControlPoints.Count > 0)
                {
                    if (!m_ControlPoints[cp1].Selected)
                        m_ControlPoints[cp1].Select();
                    if (!m_ControlPoints[cp2].Selected)
                        m_ControlPoints[cp2].Select();
                }
            }
        }

        /// <summary>
        /// Returns the distance of the point specified from the line.
        /// </summary>
        /// <param name="point">Check distance for this point.</param>
        /// <param name="lineA">Start of the line.</param>
        /// <param name="lineB">End of the line.</param>
        /// <param name="isLineSegment">Whether the line is just a straight line or a line segment.</param>
        /// <returns>The distance to the line.</returns>
        float DistancePointToLine(Vector3 point, Vector3 lineA, Vector3 lineB, bool isLineSegment)
        {
            // Projects point onto the line through lineA and lineB, with t = 0 at lineA and t = 1
            // at lineB. For lineA (0,0,0), lineB (2,0,0) and point (1,1,0), t is 0.5, the nearest
            // point is (1,0,0) and the distance is 1.
            Vector3 AB = lineB - lineA;

            double dot = ((point - lineA).Dot(AB));
            float t = (float)(dot / AB.LengthSquared);

            Vector3 nearestPoint;
            if (isLineSegment)
            {
                // For a segment, t is clamped to the ends. Point (3,1,0) with the segment above
                // gives t = 1.5, so the nearest point is lineB and the distance is the square root
                // of 2.
                if (t < 0)
                    nearestPoint = lineA;
                else if (t > 1.0f)
                    nearestPoint = lineB;
                else
                    nearestPoint = lineA + AB * t;
            }
            else
                nearestPoint = lineA + AB * t;

            Vector3 dif = nearestPoint - point;
            return dif.Length;
        }
    }
}
