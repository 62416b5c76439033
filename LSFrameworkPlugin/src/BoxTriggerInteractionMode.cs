using BelraLor;
using ls;
using AlnoTix;

using Vector3 = BelraLor.Vector3;

namespace DortaLor
{
    /// <summary>
    /// Box Trigger Interaction Mode.
    /// </summary>
    public partial class BoxTriggerInteractionMode : BaseTriggerInteractionMode
    {
        /// <summary>
        /// Input stages.
        /// </summary>
        protected enum InputStages
        {
            /// <summary>
            /// STAGE_EXTENDS is 0, so it is also the value a fresh field would hold; the
            /// constructor sets it explicitly anyway.
            /// </summary>
            STAGE_HEIGHT = 1,
            STAGE_EXTENDS = 0
        }

        /// <summary>
        /// Current input stage.
        /// </summary>
        protected InputStages m_InputStage;
        /// <summary>
        /// Initial reference mouse point X.
        /// </summary>
        protected int m_RefMousePointX;
        /// <summary>
        /// Initial reference mouse point Y.
        /// </summary>
        protected int m_RefMousePointY;
        /// <summary>
        /// Only true, when the Position has already been set
        /// </summary>
        protected bool m_PositionSet;
        /// <summary>
        /// Left corner of the box trigger
        /// </summary>
        protected Vector3 m_LeftCorner;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="senderToListenTo">Object to listen to.</param>
        public BoxTriggerInteractionMode(object senderToListenTo)
            : base(senderToListenTo)
        {
            m_InputStage = InputStages.STAGE_EXTENDS;
            m_PositionSet = false;
        }

        /// <summary>
        /// Name property, Box Trigger.
        /// </summary>
        public override string Name
        {
            get { return "Box Trigger"; }
        }

        /// <summary>
        /// Sets the current trigger, both the native one
        /// and its wrapper.
        /// </summary>
        /// <param name="trigger">Trigger template.</param>
        /// <param name="nativeTrigger">Native trigger.</param>
        public override unsafe void SetTrigger(MGameObjectTemplate trigger, Trigger* nativeTrigger)
        {
            base.SetTrigger(trigger, nativeTrigger);

            // A new trigger always restarts at the extents stage, so a half-finished height drag
            // does not carry over to another trigger.
            m_InputStage = InputStages.STAGE_EXTENDS;
            m_PositionSet = false;
        }

        /// <summary>
        /// Mouse down event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event parameters.</param>
        public override void MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            IControlScheme scheme = ToolFramework.Instance.CurrentControlScheme;
            if (e.Button == scheme.SelectButton)
            {
                // Two select clicks finish a box: the first fixes the extents and stores the
                // reference point for the height drag, the second leaves this mode.
                switch (m_InputStage)
                {
                    case InputStages.STAGE_HEIGHT:
                        {
                            InteractionModeService interaction = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
                            if (interaction != null)
                                interaction.ActivatePreviousInteractionMode();
                            // Reset so the next activation starts at the extents stage again.
                            m_InputStage = InputStages.STAGE_EXTENDS;
                        }
                        break;
                    case InputStages.STAGE_EXTENDS:
                        {
                            m_InputStage = InputStages.STAGE_HEIGHT;
                            // Screen position at the first click; the height stage measures from
                            // here.
                            m_RefMousePointX = e.X;
                            m_RefMousePointY = e.Y;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Mouse move event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event parameters.</param>
        public override unsafe void MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            {
                // check whether current trigger is valid
                if (m_Trigger != null && m_NativeTrigger != null)
                {
                    // Mouse moves while panning are ignored, so moving the camera does not reshape
                    // the trigger.
                    if (e.Button != ToolFramework.Instance.CurrentControlScheme.PanButton)
                    {
                        switch (m_InputStage)
                        {
                            case InputStages.STAGE_HEIGHT:
                                {
                                    ChangeTriggerHeight(e.X, e.Y);
                                }
                                break;
                            case InputStages.STAGE_EXTENDS:
                                {
                                    ChangeTriggerExtends(e.X, e.Y);
                                }
                                break;
                        }
                    }
                }
            }
        }

        protected Vector3 IntersectRayWithTrigger(Ray ray)
        {
            Vector3 pos = m_Trigger.Position;
            // only intersect in X or Z direction
            float factor;
            // Picks the larger of |Z| and |X|; if that beats |Y|, the ray is intersected with a
            // vertical plane through the trigger, otherwise with the horizontal plane at the
            // trigger's height.
            if (System.Math.Abs(ray.Direction.Z) > System.Math.Abs(ray.Direction.X))
                factor = System.Math.Abs(ray.Direction.Z);
            else
                factor = System.Math.Abs(ray.Direction.X);
            if (factor > System.Math.Abs(ray.Direction.Y))
            {
                Vector3 n = ray.Position - pos;
                // Drops Y so the plane normal faces the ray horizontally and the plane stays
                // vertical.
                n.Y = 0;
                n = Vector3.Normalize(n);
                float d = pos.Dot(n);
                // Ray parameter where the ray meets plane n·p = d; Y does not appear because n.Y
                // is 0. The divisor is zero when the ray runs parallel to the plane.
                factor = (float)((d - n.X * ray.Position.X - ray.Position.Z * n.Z) / (n.Z * ray.Direction.Z + n.X * ray.Direction.X));
            }
            else
            {
                double ratio = pos.Y - ray.Position.Y;
                // Parameter to reach the trigger's Y, for example pos.Y 2, ray Y 10, direction Y
                // -4 gives 2. Division by zero when the ray is horizontal.
                factor = (float)(ratio / ray.Direction.Y);
            }
            return ray.Position + factor * ray.Direction;
        }
    }
}
