using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using AlnoTix;

namespace EoCPlugin
{
    /// <summary>
    /// Base of the AI grid modes: picks the terrain point under the mouse.
    /// </summary>
    public abstract class AiInteractionMode : LookInteractionMode
    {
        private static readonly SelectOptions s_SelectOptions = new SelectOptions();

        protected string m_Name;
        protected Image m_Icon;

        protected AiInteractionMode(object senderToListenTo, string name, string iconName)
            : base(senderToListenTo)
        {
            m_Name = name;
            ResourceManager rm = new ResourceManager("EoCPlugin.Icons", Assembly.GetExecutingAssembly());
            m_Icon = (Image)rm.GetObject(iconName);
        }

        public override string Name
        {
            get { return m_Name; }
        }

        public override Image Icon
        {
            get { return m_Icon; }
        }

        /// <summary>
        /// The terrain point under the window point; null when none is hit.
        /// </summary>
        protected PickResult PickTerrain(int x, int y)
        {
            if (Camera == null || RayCaster == null)
                return null;
            PickResult pick = RayCaster.Pick(Camera.WindowPointToRay(x, y), false, s_SelectOptions.GetTerrainType());
            return pick != null && pick.Hit ? pick : null;
        }
    }
}
