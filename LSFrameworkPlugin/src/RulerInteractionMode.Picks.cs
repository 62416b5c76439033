using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Two clicks on the ground measure the distance between them: the first sets the start, the
    /// line then follows the mouse, and the second sets the end. A third click starts anew.
    /// </summary>
    public partial class RulerInteractionMode
    {
        private BelraLor.Vector3 m_MouseEnd;

        public override string ToolTip
        {
            get { return "Measure the distance between two points"; }
        }

        /// <summary>
        /// The measured length: between the two points, or from the start to the mouse while the
        /// end is not set; 0 without a start.
        /// </summary>
        public float Distance
        {
            get
            {
                if (m_Picks.Count == 0)
                    return 0.0f;
                return CalculateDistance(m_Picks[0], m_Picks.Count > 1 ? m_Picks[1] : m_MouseEnd);
            }
        }

        private bool PickGround(int x, int y, out BelraLor.Vector3 position)
        {
            position = BelraLor.Vector3.Zero;
            if (Camera == null || RayCaster == null)
                return false;
            PickResult pick = RayCaster.Pick(Camera.WindowPointToRay(x, y), true, -1);
            if (pick == null || !pick.Hit)
                return false;
            position = pick.Position;
            return true;
        }

        /// <summary>
        /// Adds a point of the measurement.
        /// </summary>
        public void AddPick(BelraLor.Vector3 position)
        {
            if (m_Picks.Count == 2)
                m_Picks.Clear();
            m_Picks.Add(position);
            m_MouseEnd = position;
            UpdateLine();
            Show();
        }

        public override void MouseDown(object sender, MouseEventArgs e)
        {
            BelraLor.Vector3 position;
            if (Enabled && e.Button == ControlScheme.SelectButton && PickGround(e.X, e.Y, out position))
                AddPick(position);
        }

        public override void MouseMove(object sender, MouseEventArgs e)
        {
            BelraLor.Vector3 position;
            if (Enabled && m_Picks.Count == 1 && PickGround(e.X, e.Y, out position))
            {
                m_MouseEnd = position;
                UpdateLine();
            }
        }

        private unsafe void UpdateLine()
        {
            if (m_Line == null)
            {
                m_Line = (ls.LineShape*)Marshal.AllocHGlobal(sizeof(ls.LineShape));
                *m_Line = new ls.LineShape();
            }
            BelraLor.Vector3 start = m_Picks.Count > 0 ? m_Picks[0] : BelraLor.Vector3.Zero;
            BelraLor.Vector3 end = m_Picks.Count > 1 ? m_Picks[1] : m_MouseEnd;
            m_Line->mStart = new ls.Vector3 { x = start.X, y = start.Y, z = start.Z };
            m_Line->mEnd = new ls.Vector3 { x = end.X, y = end.Y, z = end.Z };
            m_Parent.ShowDistance(Distance);
        }

        /// <summary>
        /// Shows the ruler line, when there is one.
        /// </summary>
        public unsafe void Show()
        {
            if (m_Line != null)
                m_Line->mVisible = true;
        }

        public unsafe void Hide()
        {
            if (m_Line != null)
                m_Line->mVisible = false;
        }
    }
}
