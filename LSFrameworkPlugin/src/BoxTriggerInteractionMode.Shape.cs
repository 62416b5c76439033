using System;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// The box follows the mouse: the first point on the ground is one corner, the mouse the
    /// opposite one; then moving the mouse up or down sets the height.
    /// </summary>
    public partial class BoxTriggerInteractionMode
    {
        /// <summary>
        /// Metres of height per pixel of vertical mouse movement.
        /// </summary>
        private const float HeightPerPixel = 0.05f;

        private unsafe void ChangeTriggerExtends(int x, int y)
        {
            if (Camera == null || RayCaster == null)
                return;
            PickResult pick = RayCaster.Pick(Camera.WindowPointToRay(x, y), true, -1);
            if (pick == null || !pick.Hit)
                return;
            BelraLor.Vector3 corner = pick.Position;
            if (!m_PositionSet)
            {
                m_LeftCorner = corner;
                m_PositionSet = true;
            }
            BelraLor.Vector3 center = (m_LeftCorner + corner) * 0.5f;
            m_NativeTrigger->mPosition = new ls.Vector3 { x = center.X, y = center.Y, z = center.Z };
            m_NativeTrigger->mExtents = new ls.Vector3
            {
                x = Math.Abs(corner.X - m_LeftCorner.X) * 0.5f,
                y = m_NativeTrigger->mExtents.y,
                z = Math.Abs(corner.Z - m_LeftCorner.Z) * 0.5f,
            };
            m_Trigger.Position = center;
        }

        private unsafe void ChangeTriggerHeight(int x, int y)
        {
            float height = Math.Max(0.0f, (m_RefMousePointY - y) * HeightPerPixel);
            m_NativeTrigger->mHeight = height;
            m_NativeTrigger->mExtents.y = height * 0.5f;
        }
    }
}
