using System;

namespace DortaLor
{
    public partial class AnimationRenderFrame
    {
        /// <summary>
        /// The engine's built-in preview visuals.
        /// </summary>
        private const string GridVisualResource = "Grid";
        private const string SkeletonVisualResource = "Skeleton";

        /// <summary>
        /// An empty preview over its own scene: the grid shows, the mesh and effects of a loaded
        /// visual show, its animation plays at normal speed and loops; the camera orbits.
        /// </summary>
        public AnimationRenderFrame()
            : base(false, "AnimationRenderFrame")
        {
            m_PlayerSpeed = 1.0f;
            m_ShowMesh = true;
            m_ShowEffects = true;
            m_AllowRotation = true;
            m_AllowReset = true;
            m_AllowLoop = true;
            m_PlayerType = EPlayerType.EPlayerType_TrackList;
            m_CameraAngleX = m_DefaultCameraAngleX;
            m_CameraAngleY = m_DefaultCameraAngleY;
            m_CameraRadius = m_DefaultCameraRadius;
            m_CameraFar = m_DefaultCameraFar;
            m_OrthographicCameraSize = m_OrthographicCameraDefaultSize;
            m_CameraOffset = BelraLor.Vector3.Zero;
            ShowGrid = true;
        }

        /// <summary>
        /// Makes the visual of the visual resource (nothing without one) with the frame's mesh,
        /// speed, skeleton and grid settings, and the handler playing its text key events.
        /// </summary>
        private unsafe void LoadActiveVisualInternal()
        {
            if (m_VisualResource == null || m_ActiveVisual != null)
                return;

            m_ActiveVisual = ls.Globals.Visual_Create(m_VisualResource.GUID.ToString());
            Module1.Visual_SetMeshVisible(m_ActiveVisual, m_ShowMesh);
            Module1.Visual_SetAnimationSpeed(m_ActiveVisual, m_PlayerPaused ? 0.0f : m_PlayerSpeed);
            if (m_ShowSkeleton)
                ActivateSkeletonVisual();
            if (m_ShowGrid)
                ActivateGridVisual();
            if (m_ShowEffects)
                m_EventHandler = AnimationPreviewPanelEventHandler.Create(m_Scene, null);
            RenderScene();
        }

        /// <summary>
        /// Destroys the visual (after telling the VisualUnloading listeners), its skeleton and its
        /// text key handler; the frame's settings stay.
        /// </summary>
        private unsafe void RemoveActiveVisual()
        {
            if (m_ActiveVisual == null)
                return;

            raise_VisualUnloading(this, EventArgs.Empty);
            DestroySkeletonVisual();
            if (m_EventHandler != null)
            {
                AnimationPreviewPanelEventHandler.Destroy(m_EventHandler);
                m_EventHandler = null;
            }
            ls.Globals.Visual_ForgetAnimation(m_ActiveVisual);
            ls.Globals.Visual_Destroy(m_ActiveVisual);
            m_ActiveVisual = null;
            m_PlayerDuration = 0;
        }

        /// <summary>
        /// Shows the skeleton of the visual, when it has one.
        /// </summary>
        private unsafe void ActivateSkeletonVisual()
        {
            if (m_ActiveVisual != null && m_SkeletonVisual == null && SkeletonAvailable)
                m_SkeletonVisual = ls.Globals.Visual_Create(SkeletonVisualResource);
        }

        private void RemoveSkeletonVisual()
        {
            DestroySkeletonVisual();
        }

        private unsafe void DestroySkeletonVisual()
        {
            if (m_SkeletonVisual != null)
            {
                ls.Globals.Visual_Destroy(m_SkeletonVisual);
                m_SkeletonVisual = null;
            }
        }

        private unsafe void ActivateGridVisual()
        {
            if (m_GridVisual == null)
                m_GridVisual = ls.Globals.Visual_Create(GridVisualResource);
        }

        private unsafe void RemoveGridVisual()
        {
            if (m_GridVisual != null)
            {
                ls.Globals.Visual_Destroy(m_GridVisual);
                m_GridVisual = null;
            }
        }

        /// <summary>
        /// The player's duration: the length of the visual's animation at the current speed,
        /// less the offset already played (0 without a visual or at speed 0).
        /// </summary>
        private unsafe void SetPlayerDurationFromActiveVisual(float offset)
        {
            m_PlayerDuration = 0;
            if (m_ActiveVisual == null)
                return;
            float speed = Module1.Visual_GetAnimationSpeed(m_ActiveVisual);
            if (speed <= 0.0f)
                return;
            double duration = ls.Globals.Visual_GetAnimationDuration(m_ActiveVisual) / speed - offset;
            m_PlayerDuration = Math.Max(0.0, duration);
        }

        /// <summary>
        /// Frees the visuals before the frame's scene goes.
        /// </summary>
        private void ReleaseVisuals()
        {
            RemoveGridVisual();
            RemoveActiveVisual();
        }
    }
}
