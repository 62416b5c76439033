/*
 * Shows a 3D preview in a dockable render frame with a top toolbar whose Plane, Cube, Sphere,
 * Cylinder and Custom buttons call the matching SwitchTo methods, and whose background button sets
 * or clears a texture taken from the current selection. The constructor builds the toolbar, calls
 * LoadVisuals and SwitchToSphere, fits the camera with ResetCamera, then sets up the scene
 * atmosphere and the camera clip planes. Camera state lives in the angle, radius, offset and far
 * fields, which ResetCamera recomputes from the active visual's bounds. Disposal calls
 * DestroyResources before disposing the owned components and the base frame.
 */
using System;
using AlnoTix;
using DortaLor;
using BelraLor;

namespace LSMaterialPlugin
{
    public unsafe partial class PreviewPanel : RenderFrame
    {
        private System.ComponentModel.Container components;
        private System.Windows.Forms.ToolStrip m_ToolStrip;
        private System.Windows.Forms.ToolStripButton m_TSBtnPlane;
        private System.Windows.Forms.ToolStripButton m_TSBtnCube;
        private System.Windows.Forms.ToolStripButton m_TSBtnSphere;
        private System.Windows.Forms.ToolStripButton m_TSBtnCylinder;
        private System.Windows.Forms.ToolStripButton m_TSBtnCustom;
        private System.Windows.Forms.ToolStripButton m_TSBtnBackground;
        private System.Windows.Forms.ToolStripSeparator m_TSSeparatorVisuals;

        /// <summary>
        /// Native visual pointers, all null at first; ResetCamera reads m_ActiveVisual and falls
        /// back to default camera values when it is null.
        /// </summary>
        private ls.Visual* m_SkyboxVisual = null;
        private ls.Visual* m_GridVisual = null;
        private ls.Visual* m_PlaneVisual = null;
        private ls.Visual* m_CubeVisual = null;
        private ls.Visual* m_SphereVisual = null;
        private ls.Visual* m_CylinderVisual = null;
        private ls.Visual* m_CustomVisual = null;
        private ls.Visual* m_ActiveVisual = null;

        /// <summary>
        /// ResetCamera restores the angles to 45 and 90, and the radius to 5 when no model size is
        /// available; m_CameraFar starts at 100, the lower bound ResetCamera enforces.
        /// </summary>
        private float m_CameraAngleX = 45.0f;
        private float m_CameraAngleY = 90.0f;
        private float m_CameraRadius = 5.0f;
        private float m_CameraFar = 100.0f;
        private Vector3 m_CameraOffset = Vector3.Zero;
        private System.Drawing.Point m_PreviousMouseLocation = System.Drawing.Point.Empty;

        /// <summary>
        /// Raised with no arguments through raise_OnCustomVisualChange.
        /// </summary>
        public event CustomVisualChangeEventHandler OnCustomVisualChange;

        public PreviewPanel(string name, bool enableChangeVisual)
            : base(false, name)
        {
            try
            {
                // The toolbar must exist before SetEnableChangeVisuals sets each button's Visible
                // flag, and ResetCamera reads m_ActiveVisual, so it comes after LoadVisuals and
                // SwitchToSphere.
                InitializeComponent();
                InitializePanel(name);

                SetEnableChangeVisuals(enableChangeVisual);
                LoadVisuals();
                SwitchToSphere();
                ResetCamera();

                unsafe
                {
                    // The atmosphere's post-process is marked active but left disabled, and the
                    // atmosphere value is set to 2.
                    ls.Atmosphere* atm = Module1.SceneAtmosphere((ls.Scene*)m_Scene);
                    Module1.SetPostProcessActive(Module1.AtmospherePostProcess(atm), true);
                    Module1.SetPostProcessEnabled(Module1.AtmospherePostProcess(atm), false);
                    Module1.SetAtmosphereValue(atm, 2.0f);

                    Module1.CameraSetSpeed((ls.CameraController*)m_Camera, 1.3962634f);
                    // The near plane is 0.01; the far plane uses m_CameraFar, which ResetCamera
                    // has already raised to at least 100 when a visual is active, and which
                    // otherwise keeps its initial 100.
                    Module1.CameraSetClipPlanes((ls.CameraController*)m_Camera, 0.01f, m_CameraFar);
                }
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Public entry point for redrawing; it forwards to the protected RenderScene override.
        /// </summary>
        public void Render()
        {
            RenderScene();
        }

        /// <summary>
        /// Hides or shows every shape button, the background button and their separator together;
        /// the toolbar itself stays visible.
        /// </summary>
        public void SetEnableChangeVisuals(bool enable)
        {
            m_TSBtnPlane.Visible = enable;
            m_TSBtnCube.Visible = enable;
            m_TSBtnSphere.Visible = enable;
            m_TSBtnCylinder.Visible = enable;
            m_TSBtnCustom.Visible = enable;
            m_TSBtnBackground.Visible = enable;
            m_TSSeparatorVisuals.Visible = enable;
        }

        protected void raise_OnCustomVisualChange()
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            CustomVisualChangeEventHandler handler = OnCustomVisualChange;
            if (handler != null)
            {
                handler();
            }
        }

        private void InternalDispose()
        {
            // Native scene resources are released before the managed components.
            DestroyResources();

            if (components != null)
            {
                components.Dispose();
            }
        }

        protected override void RenderScene()
        {
            base.RenderScene();
        }

        /// <summary>
        /// Builds the toolbar docked at the top; the background button listens to MouseUp instead
        /// of Click so OnBackgroundClick can tell the left button from the right.
        /// </summary>
        private void InitializePanel(string name)
        {
            HideOnClose = true;

            Name = name;
            Text = name;
            Size = new System.Drawing.Size(400, 400);

            System.Windows.Forms.ToolStripSeparator separator;

            m_ToolStrip = new System.Windows.Forms.ToolStrip();
            Controls.Add(m_ToolStrip);
            m_ToolStrip.Dock = System.Windows.Forms.DockStyle.Top;

            m_TSBtnPlane = new System.Windows.Forms.ToolStripButton("Plane");
            m_TSBtnPlane.Click += new EventHandler(OnPlaneClick);
            m_ToolStrip.Items.Add(m_TSBtnPlane);

            m_TSBtnCube = new System.Windows.Forms.ToolStripButton("Cube");
            m_TSBtnCube.Click += new EventHandler(OnCubeClick);
            m_ToolStrip.Items.Add(m_TSBtnCube);

            m_TSBtnSphere = new System.Windows.Forms.ToolStripButton("Sphere");
            m_TSBtnSphere.Click += new EventHandler(OnSphereClick);
            m_ToolStrip.Items.Add(m_TSBtnSphere);

            m_TSBtnCylinder = new System.Windows.Forms.ToolStripButton("Cylinder");
            m_TSBtnCylinder.Click += new EventHandler(OnCylinderClick);
            m_ToolStrip.Items.Add(m_TSBtnCylinder);

            m_TSBtnCustom = new System.Windows.Forms.ToolStripButton("Custom");
            m_TSBtnCustom.Click += new EventHandler(OnCustomClick);
            m_ToolStrip.Items.Add(m_TSBtnCustom);

            separator = new System.Windows.Forms.ToolStripSeparator();
            m_TSSeparatorVisuals = separator;
            m_ToolStrip.Items.Add(separator);

            m_TSBtnBackground = new System.Windows.Forms.ToolStripButton("BackgroundTexture");
            m_TSBtnBackground.MouseUp += new System.Windows.Forms.MouseEventHandler(OnBackgroundClick);
            m_TSBtnBackground.ToolTipText = "Use the selected texture resource (2D or Cube Map) in the resource manager as a background.\nRight click to remove background.";
            m_ToolStrip.Items.Add(m_TSBtnBackground);
        }

        private void ResetCamera()
        {
            unsafe
            {
                ls.Visual* activeVisual = m_ActiveVisual;
                if (activeVisual != null)
                {
                    // Worked example: a model radius of 3 gives a camera radius of 6; a zero
                    // radius falls back to the default 5.
                    float modelRadius = Module1.BoundsRadius(Module1.MoveableObjectBounds((ls.MoveableObject*)activeVisual));

                    float desiredRadius = modelRadius * 2.0f;
                    m_CameraRadius = desiredRadius;
                    if (desiredRadius == 0.0f)
                    {
                        m_CameraRadius = 5.0f;
                    }

                    // The directional light's intensity scales with model radius (3 gives 4.5),
                    // and its angle is the radius divided by 100 (3 gives 0.03).
                    ls.DirLight* dirLight = Module1.AtmosphereDirLight(Module1.SceneAtmosphere((ls.Scene*)m_Scene));
                    Module1.SetDirLightIntensity(dirLight, modelRadius * 1.5f);
                    Module1.SetDirLightAngle(dirLight, (float)(modelRadius / 100.0));

                    // The camera is centred on the bounds center; far is the camera radius plus
                    // twice the bounds radius, floored at 100. For radius 3 that is 6 + 6 = 12,
                    // raised to 100; for radius 60 it is 120 + 120 = 240.
                    ls.Bound* modelWorldBound = Module1.MoveableObjectBounds((ls.MoveableObject*)m_ActiveVisual);
                    float* modelWorldCenter = (float*)Module1.BoundsCenter(modelWorldBound);
                    m_CameraOffset = new Vector3(modelWorldCenter[0], modelWorldCenter[1], modelWorldCenter[2]);
                    m_CameraFar = m_CameraRadius;
                    m_CameraFar = (float)(Module1.BoundsRadius(modelWorldBound) * 2.0 + m_CameraFar);

                    m_CameraFar = Math.Max(100.0f, m_CameraFar);
                    Module1.CameraSetClipPlanes((ls.CameraController*)m_Camera, 0.01f, m_CameraFar);
                }
                else
                {
                    // Without an active visual the camera returns to the default radius and the
                    // origin, but the clip planes keep their previous far value.
                    m_CameraRadius = 5.0f;
                    m_CameraOffset = Vector3.Zero;
                }

                // The angles are reset in both cases before UpdateCamera applies the new state.
                m_CameraAngleX = 45.0f;
                m_CameraAngleY = 90.0f;

                UpdateCamera();
            }
        }

        private void OnPlaneClick(object sender, EventArgs e)
        {
            SwitchToPlane();
        }

        private void OnCubeClick(object sender, EventArgs e)
        {
            SwitchToCube();
        }

        private void OnSphereClick(object sender, EventArgs e)
        {
            SwitchToSphere();
        }

        private void OnCylinderClick(object sender, EventArgs e)
        {
            SwitchToCylinder();
        }

        private void OnCustomClick(object sender, EventArgs e)
        {
            // Acts only when exactly one item is selected and it is a VisualResource; any other
            // selection leaves the preview unchanged.
            SelectionSet selection = SelectionManager.Instance.CurrentSelection;
            if (selection.Count == 1)
            {
                VisualResource visual = selection[0] as VisualResource;
                if (visual != null)
                {
                    SwitchToCustom(visual);
                }
            }
        }

        private void OnBackgroundClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The left button applies a single selected TextureResource as the background, and the
            // right button clears it by passing null; other buttons and other selections do
            // nothing.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                SelectionSet selection = SelectionManager.Instance.CurrentSelection;
                if (selection.Count == 1)
                {
                    TextureResource texture = selection[0] as TextureResource;
                    if (texture != null)
                    {
                        SetBackgroundTexture(texture);
                    }
                }
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                SetBackgroundTexture(null);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // On explicit disposal InternalDispose runs first, and the finally block still
            // disposes the base frame if it throws; the non-disposing path only calls the base.
            if (disposing)
            {
                try
                {
                    InternalDispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }
    }
}
