using System.ComponentModel;
using AlnoTix;

namespace EoCPlugin
{
    /// <summary>
    /// Options of a terrain editing mode (shown in the interaction mode options panel): the brush
    /// radius and strength, whether the mode is painting right now and what the brush is over.
    /// </summary>
    public class BaseTerrainIModeParameters
    {
        private const float MinRadius = 0.5f;
        private const float MaxRadius = 64.0f;
        private static readonly SelectOptions s_SelectOptions = new SelectOptions();

        private float m_Radius = 4.0f;
        private float m_Strength = 1.0f;
        private bool m_CursorActive;
        private int m_CursorX;
        private int m_CursorY;

        [Category("Brush")]
        public float Radius
        {
            get { return m_Radius; }
            set { m_Radius = System.Math.Max(MinRadius, System.Math.Min(MaxRadius, value)); }
        }

        [Category("Brush")]
        public float Strength
        {
            get { return m_Strength; }
            set { m_Strength = value; }
        }

        [Browsable(false)]
        public bool Active { get; set; }

        [Browsable(false)]
        public PickResult PickResult { get; set; }

        [Browsable(false)]
        public bool CursorActive
        {
            get { return m_CursorActive; }
        }

        public void IncreaseRadius()
        {
            Radius = m_Radius * 1.25f;
        }

        public void DecreaseRadius()
        {
            Radius = m_Radius / 1.25f;
        }

        public void ActivateCursor()
        {
            m_CursorActive = true;
        }

        public void DeactivateCursor()
        {
            m_CursorActive = false;
            PickResult = null;
        }

        /// <summary>
        /// Moves the brush to the terrain under the window point; (-1, -1) keeps the last point
        /// (used after the radius changed).
        /// </summary>
        public void UpdateCursor(int x, int y)
        {
            if (x >= 0 && y >= 0)
            {
                m_CursorX = x;
                m_CursorY = y;
            }
            if (!m_CursorActive || BaseInteractionMode.Camera == null || BaseInteractionMode.RayCaster == null)
                return;
            Ray ray = BaseInteractionMode.Camera.WindowPointToRay(m_CursorX, m_CursorY);
            PickResult = BaseInteractionMode.RayCaster.Pick(ray, false, s_SelectOptions.GetTerrainType());
        }
    }
}
