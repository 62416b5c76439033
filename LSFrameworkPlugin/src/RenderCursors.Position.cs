/*
 * Circle and square cursors each keep a position in their own field. UpdatePoints does nothing
 * here, so the position changes only through SetPosition.
 */
using System.Runtime.InteropServices;
using AlnoTix;

namespace DortaLor
{
    public partial class RenderCursorCircle
    {
        /// <summary>
        /// Starts as a default-constructed vector until SetPosition is called.
        /// </summary>
        private BelraLor.Vector3 m_CursorPosition = new BelraLor.Vector3();

        /// <summary>
        /// The cursor lies on the ground under its position; the engine draws its lines there.
        /// </summary>
        public override void UpdatePoints(IRayCaster man)
        {
        }

        public override void SetPosition(BelraLor.Vector3 pos)
        {
            // The given vector is stored as is, with no snapping or projection.
            m_CursorPosition = pos;
        }

        public override BelraLor.Vector3 GetPosition()
        {
            return m_CursorPosition;
        }
    }

    public partial class RenderCursorSquare
    {
        private BelraLor.Vector3 m_CursorPosition = new BelraLor.Vector3();

        /// <summary>
        /// Empty, like the circle's. The ray caster is not used.
        /// </summary>
        public override void UpdatePoints(IRayCaster man)
        {
        }

        public override void SetPosition(BelraLor.Vector3 pos)
        {
            m_CursorPosition = pos;
        }

        public override BelraLor.Vector3 GetPosition()
        {
            return m_CursorPosition;
        }
    }
}
