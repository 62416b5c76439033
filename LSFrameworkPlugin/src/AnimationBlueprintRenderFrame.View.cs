using System;
using System.Drawing;
using System.Windows.Forms;
using ecs;
using ls;
using Vector3 = BelraLor.Vector3;

namespace DortaLor
{
    public partial class AnimationBlueprintRenderFrame
    {
        /// <summary>
        /// The engine's built-in preview grid has no resource of its own: the empty id asks the
        /// visual system for it.
        /// </summary>
        private static readonly Guid s_GridVisual = Guid.Empty;

        /// <summary>
        /// A perspective preview over its own scene with the grid shown and the camera at its
        /// default orbit; rotating with the mouse is allowed.
        /// </summary>
        public AnimationBlueprintRenderFrame()
            : base(false, "AnimationBlueprintRenderFrame")
        {
            m_CameraType = ECameraType.eCameraType_Perspective;
            m_AllowRotation = true;
            ResetCamera();

            unsafe
            {
                EntityWorld* entityWorld = WorldManager.Instance.GetEntityWorld();
                m_GridEntity = LSWorld.CreateEntity(entityWorld);
                LSVisualSystem.Create(World.GetVisualSystem(entityWorld), m_GridEntity, s_GridVisual);
            }
            ShowGrid = true;
            UpdateCamera();
        }

        public void ActivateDefaultMode()
        {
            SetViewMode(SceneViewMode.EViewMode.Default);
        }

        public void ActivateWireFrameMode()
        {
            SetViewMode(SceneViewMode.EViewMode.Wireframe);
        }

        public void ActivateTextureDensityMode()
        {
            SetViewMode(SceneViewMode.EViewMode.TextureDensity);
        }

        public void ActivateTextureDensityNoAlphaMode()
        {
            SetViewMode(SceneViewMode.EViewMode.TextureDensityNoAlpha);
        }

        public void ActivateShaderComplexityMode()
        {
            SetViewMode(SceneViewMode.EViewMode.ShaderComplexity);
        }

        public void ActivateShaderComplexityNoAlphaMode()
        {
            SetViewMode(SceneViewMode.EViewMode.ShaderComplexityNoAlpha);
        }

        private unsafe void SetViewMode(SceneViewMode.EViewMode mode)
        {
            if (m_Scene != null)
                m_Scene->GetViewMode()->SetViewMode(mode);
            RenderScene();
        }

        /// <summary>
        /// Centres the orbit on the origin again at the default distance (and orthographic size);
        /// the angles are kept.
        /// </summary>
        public void ResetOffsetAndZoom()
        {
            m_CameraOffset = Vector3.Zero;
            m_CameraRadius = m_DefaultCameraRadius;
            m_OrthographicCameraSize = m_OrthographicCameraDefaultSize;
            UpdateCamera();
            RenderScene();
        }

        /// <summary>
        /// The colour the preview shows behind the visual.
        /// </summary>
        public unsafe void SetAtmosphereClearColor(Color color)
        {
            if (m_Scene != null)
                m_Scene->SetClearColor(color.R / 255.0f, color.G / 255.0f, color.B / 255.0f, color.A / 255.0f);
        }

        /// <summary>
        /// Places the camera on its orbit around the offset: angle X lifts it above the ground
        /// plane, angle Y turns it around the up axis (both in degrees), the radius is its
        /// distance. The projection follows the camera type.
        /// </summary>
        protected unsafe void UpdateCamera()
        {
            if (m_Camera == null)
                return;

            double pitch = m_CameraAngleX * Math.PI / 180.0;
            double yaw = m_CameraAngleY * Math.PI / 180.0;
            float x = (float)(m_CameraRadius * Math.Cos(pitch) * Math.Cos(yaw));
            float y = (float)(m_CameraRadius * Math.Sin(pitch));
            float z = (float)(m_CameraRadius * Math.Cos(pitch) * Math.Sin(yaw));

            ls.Vector3 target = new ls.Vector3 { x = m_CameraOffset.X, y = m_CameraOffset.Y, z = m_CameraOffset.Z };
            ls.Vector3 position = new ls.Vector3 { x = target.x + x, y = target.y + y, z = target.z + z };

            if (m_CameraType == ECameraType.eCameraType_Orthographic)
                m_Camera->SetOrthographic(m_OrthographicCameraSize, m_CameraFar);
            else
                m_Camera->SetPerspective(m_CameraFOV, m_CameraFar);
            m_Camera->LookAt(position, target);
        }

        /// <summary>
        /// Dragging with the left button orbits (when rotation is allowed), with the middle or
        /// right button pans the orbit centre in the view plane.
        /// </summary>
        protected override void RenderFrame_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_IsDragging)
            {
                float dx = e.Location.X - m_PreviousMouseLocation.X;
                float dy = e.Location.Y - m_PreviousMouseLocation.Y;
                m_PreviousMouseLocation = e.Location;

                if (e.Button == MouseButtons.Left && m_AllowRotation)
                {
                    float angleX = m_CameraAngleX + dy * m_RotationSpeed;
                    angleX = Math.Max(-m_CameraAngleXMoveLimit, Math.Min(m_CameraAngleXMoveLimit, angleX));
                    m_CameraAngleX = angleX;
                    CameraAngleY = (m_CameraAngleY + dx * m_RotationSpeed) % m_CameraAngleYMoveLimit;
                }
                else if (e.Button == MouseButtons.Middle || e.Button == MouseButtons.Right)
                {
                    // The right vector lies in the ground plane, across the view direction.
                    double yaw = m_CameraAngleY * Math.PI / 180.0;
                    float scale = m_TranslationSpeed * (m_CameraType == ECameraType.eCameraType_Orthographic ? m_OrthographicCameraSize : m_CameraRadius);
                    float rightX = (float)-Math.Sin(yaw);
                    float rightZ = (float)Math.Cos(yaw);
                    m_CameraOffset = new Vector3(
                        m_CameraOffset.X - rightX * dx * scale,
                        m_CameraOffset.Y + dy * scale,
                        m_CameraOffset.Z - rightZ * dx * scale);
                }
                UpdateCamera();
            }
            base.RenderFrame_MouseMove(sender, e);
        }

        /// <summary>
        /// The wheel zooms: it moves the perspective camera along its orbit (up to the far
        /// limit) or shrinks the orthographic view.
        /// </summary>
        protected override void RenderFrameMouseWheel(object sender, MouseEventArgs e)
        {
            float factor = 1.0f - e.Delta * m_ZoomSpeed / 120.0f;
            if (factor < 0.1f)
                factor = 0.1f;
            if (m_CameraType == ECameraType.eCameraType_Orthographic)
                m_OrthographicCameraSize = Math.Max(0.01f, m_OrthographicCameraSize * factor);
            else
                m_CameraRadius = Math.Max(0.01f, Math.Min(m_CameraFarLimit, m_CameraRadius * factor));
            UpdateCamera();
            base.RenderFrameMouseWheel(sender, e);
        }

        /// <summary>
        /// Takes the instance out of the scene and frees the grid.
        /// </summary>
        private void DisposeManagedResources()
        {
            BlueprintInstance = null;
            DeleteGridEntity();
        }
    }
}
