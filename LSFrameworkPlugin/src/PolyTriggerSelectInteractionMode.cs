using BelraLor;
using System;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

using ls;
using AlnoTix;

using Vector3 = BelraLor.Vector3;

namespace DortaLor
{
    /// <summary>
    /// Poly Trigger Select Interaction Mode.
    /// </summary>
    public partial class PolyTriggerSelectInteractionMode : PolyTriggerInteractionMode
    {
        /// <summary>
        /// Whether the Control key is pressed.
        /// </summary>
        private bool m_ControlPressed;
        /// <summary>
        /// Whether control points can be moved.
        /// </summary>
        private bool m_CanMove;

        /// <summary>
        /// Current mouse location.
        /// </summary>
        private Vector3 m_CurrentMouseLocation;
        /// <summary>
        /// Previous mouse location.
        /// </summary>
        private Vector3 m_PreviousMouseLocation;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="senderToListenTo">Object to listen to.</param>
        public PolyTriggerSelectInteractionMode(object senderToListenTo)
            : base(senderToListenTo)
        {
            m_ControlPressed = false;
            m_CanMove = false;
            m_CurrentMouseLocation = null;
            m_PreviousMouseLocation = null;

            // load icon
            Assembly assembly = Assembly.GetExecutingAssembly();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager("LSFrameworkPlugin.Icons", assembly);
            m_Icon = (Bitmap)resources.GetObject("PolyTrigger_Select");
            m_Name = "Poly Trigger - Select";
            m_Tooltip = "Select Control Points";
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
                int index = GetControlPointAt(e.X, e.Y);
                if (index == -1)
                {
                    // Clicking empty space clears the selection unless Control is held.
                    if (!m_ControlPressed)
                        DeselectControlPoints();
                }
                else
                {
                    if (!m_ControlPressed)
                    {
                        // Clicking a selected point keeps the whole selection, so a group can be
                        // dragged.
                        if (!m_ControlPoints[index].Selected)
                        {
                            DeselectControlPoints();
                            m_ControlPoints[index].Select();
                        }

                        m_CanMove = true;
                        // Drag starts from the click position so the first move has no jump.
                        m_PreviousMouseLocation = GetMouseWorldPosition(e.Location.X, e.Location.Y);
                        m_CurrentMouseLocation = m_PreviousMouseLocation;
                    }
                    else
                    {
                        // With Control held a click toggles one point and never starts a drag.
                        if (m_ControlPoints[index].Selected)
                            m_ControlPoints[index].UnSelect();
                        else
                            m_ControlPoints[index].Select();
                    }
                }
            }
        }

        /// <summary>
        /// Mouse up event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event parameters.</param>
        public override void MouseUp(object sender, MouseEventArgs e)
        {
            IControlScheme scheme = ToolFramework.Instance.CurrentControlScheme;
            if (e.Button == scheme.SelectButton)
            {
                // Releasing select ends the drag; moves after this are ignored.
                m_CanMove = false;
            }
        }

        /// <summary>
        /// Mouse move event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event parameters.</param>
        public override void MouseMove(object sender, MouseEventArgs e)
        {
            if (m_CanMove)
            {
                m_CurrentMouseLocation = GetMouseWorldPosition(e.Location.X, e.Location.Y);
                MoveSelectedControlPoints();
                // Positions roll forward each move, so points shift by the change since the last
                // event.
                m_PreviousMouseLocation = m_CurrentMouseLocation;
            }
        }

        /// <summary>
        /// Key down event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event parameters.</param>
        public override void KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ControlKey)
                m_ControlPressed = true;

            if (e.KeyCode == Keys.Delete)
            {
                List<int> cpsForRemoval = new List<int>();
                int i = 0;
                while (i < m_ControlPoints.Count)
                {
                    if (m_ControlPoints[i].Selected)
                        cpsForRemoval.Add(i);
                    i++;
                }

                // Removed from the highest index down so earlier removals do not shift the indices
                // still waiting.
                cpsForRemoval.Sort();
                cpsForRemoval.Reverse();

                foreach (int id in cpsForRemoval)
                    RemoveControlPoint(id);

                // The native trigger is rebuilt once after all removals, not once per point.
                UpdateTriggerFromControlPoints();
            }
        }

        /// <summary>
        /// Key up event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event parameters.</param>
        public override void KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ControlKey)
                m_ControlPressed = false;
        }

        /// <summary>
        /// Deselects all control points.
        /// </summary>
        protected void DeselectControlPoints()
        {
            foreach (PolyTriggerControlPoint point in m_ControlPoints)
            {
                if (point.Selected)
                    point.UnSelect();
            }
        }
    }
}
