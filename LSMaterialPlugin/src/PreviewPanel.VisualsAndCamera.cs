/*
 * Creates the preview's visuals hidden, shows only the grid, and lets one shape at a time be
 * visible. The camera sits on a sphere around m_CameraOffset, placed by two angles and a radius.
 * Mouse drags and the wheel change those values, and UpdateCamera turns them into a position for
 * Module1.CameraLookAt before calling RenderScene. LoadVisuals needs m_Scene to exist.
 * DestroyResources releases every visual and nulls the fields, so a second call finds only nulls,
 * which DestroyVisual skips.
 */
using System;
using System.Windows.Forms;
using DortaLor;

namespace LSMaterialPlugin
{
    /// <summary>
    /// The preview's visuals (skybox, grid and the shapes the material is shown on), the orbiting
    /// camera and its mouse controls.
    /// </summary>
    public unsafe partial class PreviewPanel
    {
        private void LoadVisuals()
        {
            unsafe
            {
                ls.Scene* scene = (ls.Scene*)m_Scene;
                // Every visual starts hidden; the grid is the only one made visible here.
                m_SkyboxVisual = Module1.CreateVisual(scene, "Skybox");
                m_GridVisual = Module1.CreateVisual(scene, "Grid");
                m_PlaneVisual = Module1.CreateVisual(scene, "Plane");
                m_CubeVisual = Module1.CreateVisual(scene, "Cube");
                m_SphereVisual = Module1.CreateVisual(scene, "Sphere");
                m_CylinderVisual = Module1.CreateVisual(scene, "Cylinder");
                ls.Globals.Visual_SetVisible(m_GridVisual, true);
            }
        }

        private void DestroyResources()
        {
            unsafe
            {
                Module1.DestroyVisual(m_SkyboxVisual);
                Module1.DestroyVisual(m_GridVisual);
                Module1.DestroyVisual(m_PlaneVisual);
                Module1.DestroyVisual(m_CubeVisual);
                Module1.DestroyVisual(m_SphereVisual);
                Module1.DestroyVisual(m_CylinderVisual);
                Module1.DestroyVisual(m_CustomVisual);
                // Nulling the fields, including m_ActiveVisual, keeps later switches from touching
                // destroyed visuals.
                m_SkyboxVisual = m_GridVisual = m_PlaneVisual = m_CubeVisual = m_SphereVisual = m_CylinderVisual = m_CustomVisual = null;
                m_ActiveVisual = null;
            }
        }

        /// <summary>
        /// Shows only the given visual and frames it.
        /// </summary>
        private void SetActiveVisual(ls.Visual* visual)
        {
            // A null visual is allowed: the previous one is hidden and nothing is shown.
            if (m_ActiveVisual != null)
                ls.Globals.Visual_SetVisible(m_ActiveVisual, false);

            m_ActiveVisual = visual;

            if (m_ActiveVisual != null)
                ls.Globals.Visual_SetVisible(m_ActiveVisual, true);

            ResetCamera();
        }

        public void SwitchToPlane()
        {
            SetActiveVisual(m_PlaneVisual);
        }

        public void SwitchToCube()
        {
            SetActiveVisual(m_CubeVisual);
        }

        public void SwitchToSphere()
        {
            SetActiveVisual(m_SphereVisual);
        }

        public void SwitchToCylinder()
        {
            SetActiveVisual(m_CylinderVisual);
        }

        /// <summary>
        /// Shows the material on a visual resource instead of the built-in shapes.
        /// </summary>
        public void SwitchToCustom(VisualResource visual)
        {
            // m_ActiveVisual is cleared first so that SetActiveVisual does not call
            // Visual_SetVisible on the custom visual after it has been destroyed.
            if (m_ActiveVisual == m_CustomVisual)
                m_ActiveVisual = null;
            Module1.DestroyVisual(m_CustomVisual);

            m_CustomVisual = Module1.CreateVisual((ls.Scene*)m_Scene, visual.GUID.ToString());
            SetActiveVisual(m_CustomVisual);
            raise_OnCustomVisualChange();
        }

        /// <summary>
        /// A texture shows as the skybox behind the preview; null removes it.
        /// </summary>
        public void SetBackgroundTexture(TextureResource texture)
        {
            Module1.SetVisualTexture(m_SkyboxVisual, texture == null ? null : texture.GUID.ToString());
            // The skybox is visible only while a texture is set.
            ls.Globals.Visual_SetVisible(m_SkyboxVisual, texture != null);
            RenderScene();
        }

        /// <summary>
        /// Places the camera on its orbit: m_CameraAngleX turns around the vertical axis,
        /// m_CameraAngleY is the angle from the top, both in degrees.
        /// </summary>
        private void UpdateCamera()
        {
            double yaw = m_CameraAngleX * Math.PI / 180.0;
            double pitch = m_CameraAngleY * Math.PI / 180.0;

            ls.Vector3 target = new ls.Vector3 { x = m_CameraOffset.X, y = m_CameraOffset.Y, z = m_CameraOffset.Z };
            // Spherical coordinates around the target. For example, with radius 5, m_CameraAngleY
            // = 90 and m_CameraAngleX = 0, the position is target + (5, 0, 0); with m_CameraAngleX
            // = 90 it is target + (0, 0, 5).
            ls.Vector3 position = new ls.Vector3
            {
                x = target.x + (float)(m_CameraRadius * Math.Sin(pitch) * Math.Cos(yaw)),
                y = target.y + (float)(m_CameraRadius * Math.Cos(pitch)),
                z = target.z + (float)(m_CameraRadius * Math.Sin(pitch) * Math.Sin(yaw)),
            };

            Module1.CameraLookAt((ls.CameraController*)m_Camera, position, target);
            RenderScene();
        }

        protected override void RenderFrameMouseDown(object sender, MouseEventArgs e)
        {
            // The press point is the start of the first drag delta.
            m_PreviousMouseLocation = e.Location;
        }

        /// <summary>
        /// The left button orbits the camera, the right button moves it closer or farther.
        /// </summary>
        protected override void RenderFrame_MouseMove(object sender, MouseEventArgs e)
        {
            int deltaX = e.X - m_PreviousMouseLocation.X;
            int deltaY = e.Y - m_PreviousMouseLocation.Y;
            m_PreviousMouseLocation = e.Location;

            if (e.Button == MouseButtons.Left)
            {
                // Half a degree per pixel. The vertical angle is clamped to 1..179 so the camera
                // never reaches straight above or straight below the target.
                m_CameraAngleX += deltaX * 0.5f;
                m_CameraAngleY = Math.Max(1.0f, Math.Min(179.0f, m_CameraAngleY - deltaY * 0.5f));
                UpdateCamera();
            }
            else if (e.Button == MouseButtons.Right)
            {
                // The radius changes by 1% per pixel: dragging down 10 px multiplies it by 1.1. A
                // drag of 100 px or more upward would make the factor zero or negative, which the
                // 0.1 floor catches.
                m_CameraRadius = Math.Max(0.1f, m_CameraRadius * (1.0f + deltaY * 0.01f));
                UpdateCamera();
            }
        }

        protected override void RenderFrameMouseWheel(object sender, MouseEventArgs e)
        {
            // Each forward notch brings the camera 10% closer. Backward, or a zero delta, moves it
            // 10% farther, never below 0.1.
            m_CameraRadius = Math.Max(0.1f, m_CameraRadius * (e.Delta > 0 ? 0.9f : 1.1f));
            UpdateCamera();
        }
    }
}
