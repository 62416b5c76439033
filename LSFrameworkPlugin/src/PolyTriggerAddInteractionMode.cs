/*
 * Poly trigger mode in which the select button adds a control point at the cursor and the
 * paint/erase button removes the one under it; everything else comes from
 * PolyTriggerInteractionMode.
 */
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;

using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Poly Trigger Add Interaction Mode.
    /// </summary>
    public class PolyTriggerAddInteractionMode : PolyTriggerInteractionMode
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="senderToListenTo"></param>
        public PolyTriggerAddInteractionMode(object senderToListenTo)
            : base(senderToListenTo) 
        {
            // load icon
            Assembly assembly = Assembly.GetExecutingAssembly();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager("LSFrameworkPlugin.Icons", assembly);
            m_Icon = (Bitmap)resources.GetObject("PolyTrigger_Add");
            // m_Name and m_Tooltip are what the base Name and ToolTip properties return.
            m_Name = "Poly Trigger - Add";
            m_Tooltip = "Add Control Points";
        }

        /// <summary>
        /// Mouse down event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event parameters.</param>
        public override void MouseDown(object sender, MouseEventArgs e)
        {
            // Any other button is ignored.
            IControlScheme scheme = ToolFramework.Instance.CurrentControlScheme;
            if (e.Button == scheme.SelectButton)
            {
                AddControlPoint(e.X, e.Y);
            }
            else if (e.Button == scheme.PaintEraseButton)
            {
                // The base overload does nothing when the list is empty and otherwise removes
                // whatever index GetControlPointAt reports.
                RemoveControlPoint(e.X, e.Y);
            }
        }
    }
}
