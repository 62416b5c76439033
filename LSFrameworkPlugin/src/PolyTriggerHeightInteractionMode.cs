using BelraLor;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;

using ls;
using AlnoTix;

using Vector3 = BelraLor.Vector3;

namespace DortaLor
{
    /// <summary>
    /// Poly Trigger Height Interaction Mode.
    /// </summary>
    public partial class PolyTriggerHeightInteractionMode : PolyTriggerInteractionMode
    {
        /// <summary>
        /// Current mouse position in world space.
        /// </summary>
        private Vector3 m_MouseWorldPosition;
        /// <summary>
        /// Previous mouse position in world space.
        /// </summary>
        private Vector3 m_PreviousMouseWorldPosition;
        /// <summary>
        /// Current mouse position in screen space.
        /// </summary>
        private Vector2 m_MousePosition;
        /// <summary>
        /// Previous mouse position in screen space.
        /// </summary>
        private Vector2 m_PreviousMousePosition;
        /// <summary>
        /// Initial reference mouse point Y.
        /// </summary>
        private int m_RefMousePointY;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="senderToListenTo">Object to listen to.</param>
        public PolyTriggerHeightInteractionMode(object senderToListenTo)
            : base(senderToListenTo) 
        {
            // Positions stay null until the first select click; the height drag relies on
            // MouseDown running first.
            m_MouseWorldPosition = null;
            m_PreviousMouseWorldPosition = null;
            m_MousePosition = null;
            m_PreviousMousePosition = null;
            m_RefMousePointY = 0;

            // load icon
            Assembly assembly = Assembly.GetExecutingAssembly();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager("LSFrameworkPlugin.Icons", assembly);
            m_Icon = (Bitmap)resources.GetObject("PolyTrigger_Height");
            m_Name = "Poly Trigger - Height";
            m_Tooltip = "Set height of trigger";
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
                // initialize member variables
                Vector3 mousePos = GetMouseWorldPosition(e.Location.X, e.Location.Y);
                // Previous and current are set to the same point so the first move measures from
                // the click, not a stale position.
                m_PreviousMouseWorldPosition = mousePos;
                m_MouseWorldPosition = mousePos;

                Vector2 mousePos2d = new Vector2(e.Location.X, e.Location.Y);
                m_PreviousMousePosition = mousePos2d;
                m_MousePosition = mousePos2d;

                m_RefMousePointY = e.Location.Y;
            }
        }

        /// <summary>
        /// Mouse move event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event parameters.</param>
        public override void MouseMove(object sender, MouseEventArgs e)
        {
            IControlScheme currentControlScheme = ToolFramework.Instance.CurrentControlScheme;
            if (e.Button != currentControlScheme.PanButton)
            {
                if (e.Button == currentControlScheme.SelectButton)
                {
                    m_MouseWorldPosition = GetMouseWorldPosition(e.Location.X, e.Location.Y);
                    m_MousePosition = new Vector2(e.Location.X, e.Location.Y);
                    ChangeTriggerHeight();
                    // Current becomes previous after each step, so the height changes by how far
                    // the mouse moved since the last event.
                    m_PreviousMouseWorldPosition = m_MouseWorldPosition;
                    m_PreviousMousePosition = m_MousePosition;
                }
            }
        }

        /// <summary>
        /// Changes the trigger height using
        /// the current mouse position.
        /// </summary>
        private unsafe void ChangeTriggerHeight()
        {
            PolyPhysicsData* polyPhysics = (PolyPhysicsData*)ls_TriggerTemplateGetPolyPhysicsData((TriggerTemplate*)m_Trigger.GetTemplate());
            // The on-screen up direction is found by projecting the top of the trigger and a point
            // one unit above it.
            Vector3 originPos = m_Trigger.Position + new Vector3(0, polyPhysics->height, 0);
            Vector3 abovePos = originPos + new Vector3(0, 1.0f, 0);

            Vector2 dir;
            System.Drawing.Point dims;
            {
                AlnoTix.Camera cam;
                cam = ToolFramework.Instance.CurrentCamera;

                dims = ToolFramework.Instance.Game.WindowDimension;
                Vector3 Sorigin = cam.Project(originPos);
                Vector3 Sabove = cam.Project(abovePos);
                Vector3 cross = Sabove - Sorigin;

                // Screen-space direction of one world unit upward; its length is used to scale
                // mouse motion back into world units.
                dir = new Vector2(cross.X, cross.Y);
            }

            double mouseY = m_MousePosition.Y;
            double mouseX = m_MousePosition.X;
            // Maps pixels to the -1..1 range with Y flipped, for example x 400 of width 800 gives
            // 0 and y 0 gives 1.
            Vector2 curPos = new Vector2((float)(mouseX / (double)dims.X * 2.0 - 1.0), (float)(-(mouseY / (double)dims.Y * 2.0 - 1.0)));

            double dirLen = dir.Length;
            // When the upward direction is shorter than one pixel on screen, there is no usable drag direction.
            if (!(dirLen >= 2.0 / (double)dims.Y))
                return;

            double previousMouseY = m_PreviousMousePosition.Y;
            double previousMouseX = m_PreviousMousePosition.X;
            Vector2 prevPos = new Vector2((float)(previousMouseX / (double)dims.X * 2.0 - 1.0), (float)(-(previousMouseY / (double)dims.Y * 2.0 - 1.0)));

            // Mouse motion projected onto the up direction, then divided by its length twice: once
            // to project and once to turn screen units into world height.
            float kine = (float)((curPos - prevPos).Dot(dir) / dir.Length);
            float speed = (float)(kine / dirLen);

            double trHeight = (double)polyPhysics->height + speed;

            float trH;
            // Height is clamped so it never goes below zero.
            if (trHeight > 0)
                trH = (float)trHeight;
            else
                trH = 0f;

            polyPhysics->height = trH;

            Trigger* trigger = m_NativeTrigger;
            if (trigger != null)
                ls_PolyTriggerSetHeight((PolyTriggerPhysics*)ls_AreaTriggerGetPolyPhysics((AreaTrigger*)trigger), polyPhysics->height);

            UpdateControlPointHeights(polyPhysics->height);

            // Lets property views pick up the new height.
            m_Trigger.NotifyPropertyChanged("TriggerHeight", null);
        }
    }
}
