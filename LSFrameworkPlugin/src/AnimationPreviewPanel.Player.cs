/*
 * Drives the preview scene of the animations dialog: it creates and destroys the native visuals it
 * shows, places the camera, and sets the player fields that choose the animation and its time. A
 * native visual is always destroyed before its field is nulled or replaced, so each field holds at
 * most one live visual, and ReleaseNativeResources frees all of them. PlayAnimation and
 * SetAnimationOffset only change fields.
 */
namespace DortaLor
{
    public partial class AnimationPreviewPanel
    {
        public AnimationPreviewPanel(AnimationsDialog animationsDialog)
        {
            // The dialog is stored before InitializePanel runs, so it is already set by then.
            m_AnimationsDialog = animationsDialog;
            InitializePanel();
        }

        public bool IsPaused()
        {
            return m_PlayerPaused;
        }

        public void SwitchActiveVisual(Resource resource)
        {
            // A resource that is not a VisualResource arrives as null, which just clears the
            // current visual.
            SwitchActiveVisual(resource as VisualResource);
        }

        /// <summary>
        /// Orbits the camera around the visual at the panel's angles and radius.
        /// </summary>
        private unsafe void UpdateCamera()
        {
            if (m_Camera == null)
                return;
            // Spherical coordinates around the target, with angles in radians: m_CameraAngleX
            // turns around the vertical axis and m_CameraAngleY lifts the camera above the
            // horizontal plane. Example: radius 5 with both angles 0 gives (0, 0, 5), and an
            // AngleY of π/2 gives (0, 5, 0), straight above the target.
            float x = m_CameraRadius * (float)(System.Math.Cos(m_CameraAngleY) * System.Math.Sin(m_CameraAngleX));
            float y = m_CameraRadius * (float)System.Math.Sin(m_CameraAngleY);
            float z = m_CameraRadius * (float)(System.Math.Cos(m_CameraAngleY) * System.Math.Cos(m_CameraAngleX));
            ls.Vector3 target = new ls.Vector3 { x = m_CameraOffset.X, y = m_CameraOffset.Y, z = m_CameraOffset.Z };
            ls.Vector3 position = new ls.Vector3 { x = target.x + x, y = target.y + y, z = target.z + z };
            m_Camera->LookAt(position, target);
        }

        private void CheckWireFrame()
        {
            m_TSBtnWireFrame.Checked = m_WireFrame;
        }

        private void SetAnimationSpeed(float speed)
        {
            m_PlayerSpeed = speed;
        }

        private unsafe void RemoveSkeletonVisual()
        {
            if (m_SkeletonVisual != null)
            {
                ls.Globals.Visual_Destroy(m_SkeletonVisual);
                m_SkeletonVisual = null;
            }
        }

        private unsafe void ActivateSkeletonVisual()
        {
            // Removing first keeps a single skeleton visual at a time, and none is created while
            // no visual is active.
            RemoveSkeletonVisual();
            if (m_ActiveVisual != null)
                m_SkeletonVisual = ls.Globals.Visual_Create("skeleton");
        }

        private void ReleaseNativeResources()
        {
            RemoveSkeletonVisual();
            RemoveActiveVisual();
            RemoveGridVisual();
        }

        /// <summary>
        /// Shows the visual of the resource in the preview scene.
        /// </summary>
        public unsafe void SwitchActiveVisual(VisualResource visualResource)
        {
            // This also clears m_VisualResource, which is then set to the new resource.
            RemoveActiveVisual();
            m_VisualResource = visualResource;
            if (visualResource != null)
                m_ActiveVisual = ls.Globals.Visual_Create(visualResource.GUID.ToString());
        }

        public unsafe void RemoveActiveVisual()
        {
            if (m_ActiveVisual != null)
            {
                ls.Globals.Visual_Destroy(m_ActiveVisual);
                m_ActiveVisual = null;
            }
            m_VisualResource = null;
        }

        public unsafe void RemoveGridVisual()
        {
            if (m_GridVisual != null)
            {
                ls.Globals.Visual_Destroy(m_GridVisual);
                m_GridVisual = null;
            }
        }

        /// <summary>
        /// Plays the animation from its start on the shown visual.
        /// </summary>
        public void PlayAnimation(string animationName)
        {
            m_PlayerType = EPlayerType.DONT_CARE;
            m_PlayerCurrentTransition = null;
            m_PlayerCurrentAnimation = animationName;
            m_PlayerClock = 0;
            // This only requests a restart; the clock was reset to 0, so the animation starts from
            // its beginning.
            m_PlayerRestartRequested = true;
        }

        /// <summary>
        /// Moves the player clock to the offset, in seconds.
        /// </summary>
        public void SetAnimationOffset(float offset)
        {
            m_PlayerClock = offset;
        }
    }
}
