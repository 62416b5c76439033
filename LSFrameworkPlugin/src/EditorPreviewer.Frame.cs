/*
 * A WinForms preview control drawing an engine render frame with its own scene and camera. The
 * frame is created when the control gets a window handle and destroyed when the handle goes, and
 * its size follows the control. The view mode, clear colour and grid are kept in fields, so values
 * set before the frame exists are applied when it is made. Mouse drags orbit or pan an orbit
 * camera and the wheel zooms; each change goes through UpdateCamera, which places the camera from
 * angles, radius and offset and repaints.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DortaLor
{
    public partial class EditorPreviewer
    {
        /// <summary>
        /// The id of the engine's built-in preview grid visual.
        /// </summary>
        private const string GridVisualResource = "Grid";

        /// <summary>
        /// Kept separately from the scene, so a mode set before the frame exists is applied in
        /// CreateRenderFrame.
        /// </summary>
        private ls.SceneViewMode.EViewMode m_SceneViewMode = ls.SceneViewMode.EViewMode.Default;

        /// <summary>
        /// A preview control; its render frame (own scene and camera) is made once the control has
        /// a window, and drawn while the control is visible and enabled.
        /// </summary>
        public EditorPreviewer(string name)
        {
            Name = name;
            Text = name;
            // Opaque and AllPaintingInWmPaint skip background erasing; OnPaint alone fills the
            // control, either by rendering or by clearing to BackColor.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque, true);
            // Runs before any frame exists; UpdateCamera returns early while m_Camera is null.
            ResetCamera();
            // Both events go to UpdateRenderFrameEnabled, so the frame is enabled only while the
            // control is visible and enabled.
            VisibleChanged += UpdateRenderFrameEnabled;
            EnabledChanged += UpdateRenderFrameEnabled;
        }

        /// <summary>
        /// How the scene is drawn (default, wireframe, texture density, shader complexity).
        /// </summary>
        public unsafe ls.SceneViewMode.EViewMode SceneViewMode
        {
            get
            {
                return m_SceneViewMode;
            }
            set
            {
                m_SceneViewMode = value;
                // Without a scene only the field changes, and CreateRenderFrame applies it later.
                if (m_Scene != null)
                    m_Scene->GetViewMode()->SetViewMode(value);
                Invalidate();
            }
        }

        public void ActivateDefaultMode()
        {
            SceneViewMode = ls.SceneViewMode.EViewMode.Default;
        }

        public void ActivateWireFrameMode()
        {
            SceneViewMode = ls.SceneViewMode.EViewMode.Wireframe;
        }

        public void ActivateTextureDensityMode()
        {
            SceneViewMode = ls.SceneViewMode.EViewMode.TextureDensity;
        }

        public void ActivateTextureDensityNoAlphaMode()
        {
            SceneViewMode = ls.SceneViewMode.EViewMode.TextureDensityNoAlpha;
        }

        public void ActivateShaderComplexityMode()
        {
            SceneViewMode = ls.SceneViewMode.EViewMode.ShaderComplexity;
        }

        public void ActivateShaderComplexityNoAlphaMode()
        {
            SceneViewMode = ls.SceneViewMode.EViewMode.ShaderComplexityNoAlpha;
        }

        /// <summary>
        /// The colour the preview shows behind its content.
        /// </summary>
        public unsafe void SetAtmosphereClearColor(Color color)
        {
            // BackColor is also what OnPaint clears to before a render frame exists.
            BackColor = color;
            if (m_Scene != null)
                m_Scene->SetClearColor(color.R / 255.0f, color.G / 255.0f, color.B / 255.0f, color.A / 255.0f);
            Invalidate();
        }

        /// <summary>
        /// Places the camera on its orbit around the offset: angle X lifts it above the ground
        /// plane, angle Y turns it around the up axis (degrees), the radius is its distance. The
        /// fixed views (front, top, ...) keep their angles.
        /// </summary>
        public unsafe void UpdateCamera()
        {
            // Does nothing until CreateRenderFrame has set the camera.
            if (m_Camera == null)
                return;

            double pitch = m_CameraAngleX * Math.PI / 180.0;
            double yaw = m_CameraAngleY * Math.PI / 180.0;
            float radius = m_CameraRadius;
            ls.Vector3 target = new ls.Vector3 { x = m_CameraOffset.X, y = m_CameraOffset.Y, z = m_CameraOffset.Z };
            // Spherical placement around the target. Example: angle X 30, angle Y 0, radius 10 and
            // offset 0 give position (8.66, 5, 0), which looks down at the origin from 30° above.
            ls.Vector3 position = new ls.Vector3
            {
                x = target.x + (float)(radius * Math.Cos(pitch) * Math.Cos(yaw)),
                y = target.y + (float)(radius * Math.Sin(pitch)),
                z = target.z + (float)(radius * Math.Cos(pitch) * Math.Sin(yaw)),
            };
            // A far plane of zero or less falls back to 100.
            rf.Globals.CameraController_setFar(m_Camera, m_CameraFar > 0.0f ? m_CameraFar : 100.0f);
            rf.Globals.CameraController_lookAt(m_Camera, position, target);
            Invalidate();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The render frame needs the window handle, so it is made only once a handle exists.
            CreateRenderFrame();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Releases before the base call, while the handle still exists; if the handle is
            // recreated, OnHandleCreated builds a new frame.
            ReleaseResources();
            base.OnHandleDestroyed(e);
        }

        private unsafe void CreateRenderFrame()
        {
            // The guard keeps a repeated handle creation from making a second frame.
            if (m_RenderFrame != null)
                return;

            m_RenderFrame = rf.Globals.RenderFrame_create(Handle, Width, Height);
            m_Window = m_RenderFrame->mWindow;
            m_Camera = m_RenderFrame->mCamera;
            m_Scene = m_RenderFrame->mScene;
            m_FrameID = m_RenderFrame->mFrameId;

            // Applies the stored view mode and grid, which could not reach a scene before this
            // point.
            m_Scene->GetViewMode()->SetViewMode(m_SceneViewMode);
            if (m_IsGridVisible)
                ActivateGridVisual();
            ResetCameraFov();
            UpdateCamera();
            UpdateRenderFrameEnabled(this, EventArgs.Empty);
        }

        /// <summary>
        /// Frees the grid and the render frame with its scene and camera.
        /// </summary>
        private unsafe void ReleaseResources()
        {
            // The grid visual is destroyed before the frame that holds its scene.
            DeactivateGridVisual();
            if (m_RenderFrame != null)
            {
                rf.Globals.RenderFrame_destroy(m_RenderFrame);
                m_RenderFrame = null;
                m_Window = null;
                m_Camera = null;
                m_Scene = null;
            }
        }

        private unsafe void ActivateGridVisual()
        {
            // Creates the grid only when a scene exists and no grid is present, so activating
            // twice gives one grid.
            if (m_Scene != null && m_GridVisual == null)
                m_GridVisual = ls.Globals.Visual_Create(GridVisualResource);
            Invalidate();
        }

        private unsafe void DeactivateGridVisual()
        {
            if (m_GridVisual != null)
            {
                ls.Globals.Visual_Destroy(m_GridVisual);
                m_GridVisual = null;
            }
            Invalidate();
        }

        protected override unsafe void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (m_RenderFrame != null)
            {
                rf.Globals.RenderFrame_resize(m_RenderFrame, Width, Height);
                // ResetCameraFov is called again on a resize only when the camera is not
                // perspective.
                if (m_CameraType != ECameraType.Perspective)
                    ResetCameraFov();
            }
        }

        protected override unsafe void OnPaint(PaintEventArgs e)
        {
            // Without a frame the control is cleared to BackColor, since Opaque leaves painting to
            // this method.
            if (m_RenderFrame != null)
                rf.Globals.RenderFrame_render(m_RenderFrame);
            else
                e.Graphics.Clear(BackColor);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The drag start is recorded so OnMouseMove can work from per-event deltas; focusing
            // lets the control receive wheel events.
            m_PreviousMouseLocation = e.Location;
            Focus();
        }

        /// <summary>
        /// Dragging with the left button orbits (perspective view only), with the middle or right
        /// button pans the orbit centre.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.None)
                return;

            // Deltas are measured from the previous event, and the stored location moves on each
            // event.
            float dx = e.Location.X - m_PreviousMouseLocation.X;
            float dy = e.Location.Y - m_PreviousMouseLocation.Y;
            m_PreviousMouseLocation = e.Location;

            if (e.Button == MouseButtons.Left && m_IsRotationAllowed)
            {
                // 0.2° per pixel: a 50-pixel vertical drag adds 10° to angle X, which is clamped
                // to ±m_CameraAngleXMoveLimit.
                m_CameraAngleX = Math.Max(-m_CameraAngleXMoveLimit, Math.Min(m_CameraAngleXMoveLimit, m_CameraAngleX + dy * 0.2f));
                m_CameraAngleY = (m_CameraAngleY + dx * 0.2f) % m_CameraAngleYMoveLimit;
                if (m_CameraAngleY < 0.0f)
                    m_CameraAngleY += m_CameraAngleYLimit;
            }
            else if (e.Button == MouseButtons.Middle || e.Button == MouseButtons.Right)
            {
                double yaw = m_CameraAngleY * Math.PI / 180.0;
                // Pan speed grows with the orbit radius or the orthographic size, so a drag moves
                // about the same share of the view at any zoom.
                float scale = m_TranslationSpeed * (m_CameraType == ECameraType.Perspective ? m_CameraRadius : m_OrthographicCameraSize);
                // (sin yaw, −cos yaw) is perpendicular to the camera's horizontal direction (cos
                // yaw, sin yaw), so a horizontal drag moves the orbit centre sideways to the view
                // and a vertical drag moves it along Y.
                m_CameraOffset = new BelraLor.Vector3(
                    m_CameraOffset.X + (float)Math.Sin(yaw) * dx * scale,
                    m_CameraOffset.Y + dy * scale,
                    m_CameraOffset.Z - (float)Math.Cos(yaw) * dx * scale);
            }
            UpdateCamera();
        }

        /// <summary>
        /// The wheel moves the perspective camera along its orbit or shrinks the orthographic
        /// window.
        /// </summary>
        protected override unsafe void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // One notch (Delta 120) with zoom speed 0.1 gives a factor of 0.9, shrinking the
            // radius or window by 10%; a notch back gives 1.1. The factor never falls below 0.1.
            float factor = Math.Max(0.1f, 1.0f - e.Delta * m_ZoomSpeed / 120.0f);
            if (m_CameraType == ECameraType.Perspective)
            {
                // The radius stays at least 0.01, so the camera never reaches the target.
                m_CameraRadius = Math.Max(0.01f, m_CameraRadius * factor);
            }
            else
            {
                m_OrthographicCameraSize = Math.Max(0.01f, m_OrthographicCameraSize * factor);
                float aspect = rf.Globals.CameraController_getAspectRatio(m_Camera);
                // The orthographic window is widened by the aspect ratio, so a size of 5 at aspect
                // 2 spans −10 to 10 across and −5 to 5 up.
                rf.Globals.CameraController_setOrthoWindow(m_Camera,
                    -m_OrthographicCameraSize * aspect, m_OrthographicCameraSize * aspect,
                    m_OrthographicCameraSize, -m_OrthographicCameraSize);
            }
            UpdateCamera();
        }
    }
}
