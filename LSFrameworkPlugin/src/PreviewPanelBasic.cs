#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using System.Reflection;

using ls;
using AlnoTix;


#endregion

namespace DortaLor
{
    /// <summary>
    /// Objectview preview panel
    /// </summary>
    public unsafe partial class PreviewPanelBasic : PreviewPanel
    {
        #region Private Fields

        /// <summary>
        /// Global light rotation angle theta
        /// </summary>
        private float m_VisualRotation = 0;

        /// <summary>
        /// Current visuals
        /// </summary>
        private Visuals* m_ActiveVisuals = null;

        /// <summary>
        /// A list of lists to hold LOD distances per visual
        /// </summary>
        private List<List<float>> m_LODDistances = new List<List<float>>();

        /// <summary>
        /// Lights
        /// </summary>
        private PointLights* m_PointLights = null;
        private List<MPointLightGizmo> m_PointLightGizmos = new List<MPointLightGizmo>();

        /// <summary>
        /// Current Texture visual
        /// </summary>
        private Visual* m_TextureVisual;

        /// <summary>
        /// Current Material visual
        /// </summary>
        private Visual* m_MaterialVisual;

        /// <summary>
        /// Previous LOD
        /// </summary>
        private byte m_PreviousLOD = 0;

        /// <summary>
        /// current texture resource for find in resource explorer
        /// </summary>
        TextureResource m_ActiveTextureResource = null;

        #endregion // Private Fields

        #region Toolstrip Controls

        /// <summary>
        /// Tool strip bloom option
        /// </summary>
        private ToolStripButton m_TSBtnBloom;

        /// <summary>
        /// Tool strip alpha option
        /// </summary>
        private ToolStripButton m_TSBtnAlpha;

        /// <summary>
        /// Tool strip rotation option
        /// </summary>
        private ToolStripButton m_TSBtnRotate;

        /// <summary>
        /// Tool strip rotation option
        /// </summary>
        private ToolStripButton m_TSBtnRotateLeft;

        /// <summary>
        /// Tool strip rotation option
        /// </summary>
        private ToolStripButton m_TSBtnRotateRight;

        /// <summary>
        /// Tool strip combobox for LOD selection
        /// </summary>
        private ToolStripComboBox m_TSComboBoxLOD;

        #endregion

        #region Private Variables

        /// <summary>
        /// Viewmode most recently selected
        /// </summary>
        private EPreviewMode m_ViewMode = EPreviewMode.EPM_DEFAULT;

        /// <summary>
        /// Whether or not to use wireframe
        /// </summary>
        private bool m_WireFrame = false;

        /// <summary>
        /// Whether or not to use bloom
        /// </summary>
        private bool m_Bloom = false;

        /// <summary>
        /// Whether or not to use alpha
        /// </summary>
        private bool m_Alpha = false;

        /// <summary>
        /// Whether or not to use rotation
        /// </summary>
        private bool m_Rotate = false;

        /// <summary>
        /// Whether or not to use rotation
        /// </summary>
        private bool m_RotateLeft = false;

        /// <summary>
        /// Whether or not to use rotation
        /// </summary>
        private bool m_RotateRight = false;

        /// <summary>
        /// Contains a list of physics objects
        /// </summary>
        private PhysicsObjects* m_PhysicsObjects = null;

        /// <summary>
        /// Whether or not physics objects are shown
        /// </summary>
        private bool m_PhysicsVisible = false;

        #endregion

        #region Public Members

        /// <summary>
        /// Resets the data for the preview panel
        /// </summary>
        public override void ClearScene()
        {
            // Clear instances of previous visuals
            RemoveActiveVisual();
            // Physics is removed together with visuals so no shape stays behind after a clear.
            RemoveActivePhysics();
            // A zero-time update refreshes the frame with the emptied scene.
            Update(0.0f); 
        }

        /// <summary>
        /// Returns the current collection of visuals
        /// </summary>
        /// <returns></returns>
        public Visuals* GetActiveVisualList()
        {
            return m_ActiveVisuals;
        }

        #endregion // Public Members

        #region Protected Members

        /// <summary>
        /// Initializes the panel
        /// </summary>
        protected override void InitializePanel()
        {
            //-- ToolStrip buttons
            // This will rotate towards the left if you hold down or rotate once if you just click.
            m_TSBtnRotateLeft = new ToolStripButton("<<");
            // Rotation runs only between MouseDown and MouseUp or MouseLeave, so a click gives a
            // single short step.
            m_TSBtnRotateLeft.MouseDown += this.OnRotateLeft;
            m_TSBtnRotateLeft.MouseUp += this.OnStopRotate;
            // Stops rotating if the pointer leaves the button while it is held, so a release
            // outside the button cannot leave rotation running.
            m_TSBtnRotateLeft.MouseLeave += this.OnRotateLeave;
            m_ToolStrip.Items.Add(m_TSBtnRotateLeft);
            m_TSBtnRotate = new ToolStripButton("Rotate");
            m_TSBtnRotate.Click += this.OnRotateClick;
            // CheckOnClick flips Checked before Click fires. OnRotateClick flips m_Rotate
            // separately, so the two stay in step only while nothing else changes one without the
            // other.
            m_TSBtnRotate.CheckOnClick = true;
            m_ToolStrip.Items.Add(m_TSBtnRotate);
            // This will rotate towards the right if you hold down or rotate once if you just click.
            m_TSBtnRotateRight = new ToolStripButton(">>");
            m_TSBtnRotateRight.MouseDown += this.OnRotateRight;
            m_TSBtnRotateRight.MouseUp += this.OnStopRotate;
            m_TSBtnRotateRight.MouseLeave += this.OnRotateLeave;
            m_ToolStrip.Items.Add(m_TSBtnRotateRight);
            m_TSBtnBloom = new ToolStripButton("Bloom");
            m_TSBtnBloom.Click += this.OnBloomClick;
            m_TSBtnBloom.CheckOnClick = true;
            m_ToolStrip.Items.Add(m_TSBtnBloom);

            m_TSBtnAlpha = new ToolStripButton("Alpha");
            m_TSBtnAlpha.Click += this.OnAlphaClick;
            m_TSBtnAlpha.CheckOnClick = true;
            m_TSComboBoxLOD = new ToolStripComboBox();
            // LOD changes are handled through the selection-changed event of this combo box.
            m_TSComboBoxLOD.SelectedIndexChanged += this.OnSelectedLODChanged;
            m_ToolStrip.Items.Add(m_TSComboBoxLOD);

            // Icons
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("LSFrameworkPlugin.Icons", Assembly.GetExecutingAssembly());

            ToolStripButton tsBtnDefault = new ToolStripButton();
            tsBtnDefault.Image = (Bitmap)rm.GetObject("Cube_Shade");
            tsBtnDefault.Click += this.SwitchToDefault;
            tsBtnDefault.ToolTipText = "Switch to Default view mode";

            ToolStripButton tsBtnWireframe = new ToolStripButton();
            tsBtnWireframe.Image = (Bitmap)rm.GetObject("Cube_Wireframe");
            tsBtnWireframe.Click += this.SwitchToWireframe;
            tsBtnWireframe.ToolTipText = "Switch to Wireframe view mode";

            ToolStripButton tsBtnTextureDensity = new ToolStripButton();
            tsBtnTextureDensity.Image = (Bitmap)rm.GetObject("Cube_CheckersA");
            tsBtnTextureDensity.Click += this.SwitchToTextureDensity;
            tsBtnTextureDensity.ToolTipText = "Switch to Texture Density view mode";

            ToolStripButton tsBtnTextureDensityNoAlpha = new ToolStripButton();
            tsBtnTextureDensityNoAlpha.Image = (Bitmap)rm.GetObject("Cube_Checkers");
            tsBtnTextureDensityNoAlpha.Click += this.SwitchToTextureDensityNoAlpha;
            tsBtnTextureDensityNoAlpha.ToolTipText = "Switch to Texture Density view mode without alpha blending or additive objects";

            ToolStripButton tsBtnShaderIrrigationA = new ToolStripButton();
            tsBtnShaderIrrigationA.Image = (Bitmap)rm.GetObject("Cube_NormalShadeA");
            tsBtnShaderIrrigationA.Click += this.SwitchToShaderComplexity;
            tsBtnShaderIrrigationA.ToolTipText = "Switch to Shader Complexity view mode";

            ToolStripButton tsBtnShaderIrrigation = new ToolStripButton();
            tsBtnShaderIrrigation.Image = (Bitmap)rm.GetObject("Cube_NormalShade");
            tsBtnShaderIrrigation.Click += this.SwitchToShaderComplexityNoAlpha;
            tsBtnShaderIrrigation.ToolTipText = "Switch to Shader Complexity view mode without alpha blending or additive objects";

            ToolStripButton tsBtnPhysics = new ToolStripButton();
            tsBtnPhysics.Image = (Bitmap)rm.GetObject("Physics_Small");
            tsBtnPhysics.Click += this.TogglePhysics;
            tsBtnPhysics.ToolTipText = "Click to enable physics mesh (if the object has any)";
            tsBtnPhysics.CheckOnClick = true;

            // The order of these Add calls sets the left-to-right order of the mode buttons on the
            // toolbar.
            m_ToolStrip.Items.Add(tsBtnDefault);
            m_ToolStrip.Items.Add(tsBtnWireframe);
            m_ToolStrip.Items.Add(tsBtnTextureDensity);
            m_ToolStrip.Items.Add(tsBtnTextureDensityNoAlpha);
            m_ToolStrip.Items.Add(tsBtnShaderIrrigationA);
            m_ToolStrip.Items.Add(tsBtnShaderIrrigation);
            m_ToolStrip.Items.Add(tsBtnPhysics);
        }

        /// <summary>
        /// Mouse move event - rotate/zoom the view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void RenderFrame_MouseMove(object sender, MouseEventArgs e)
        {
            // Only the listed modes react to the mouse. Any other mode, such as either shader
            // complexity mode, ignores mouse movement here, including the base handling.
            switch (this.m_ViewMode)
            {
                // These shaded modes use the base class handling. Only wireframe adds its own pan
                // and zoom on top.
                case EPreviewMode.EPM_DEFAULT:
                case EPreviewMode.EPM_TEXTURE_DENSITY:
                case EPreviewMode.EPM_TEXTURE_DENSITY_NO_ALPHA:
                    base.RenderFrame_MouseMove(sender, e);
                    break;

                case EPreviewMode.EPM_WIREFRAME:
                    // Point.Empty marks "no previous sample". Seeding it with the current position
                    // makes the first move after that produce a zero delta, so the camera does not
                    // jump by the full distance from the origin.
                    if (this.m_PreviousMouseLocation == Point.Empty)
                    {
                        m_PreviousMouseLocation = e.Location;
                    }

                    double diffX = (float)e.X;
                    float diffLocationX = (float)(diffX - this.m_PreviousMouseLocation.X);
                    double diffY = (float)e.Y;
                    float diffLocationY = (float)(diffY - this.m_PreviousMouseLocation.Y);

                    if (e.Button == MouseButtons.Right)
                    {
                        // Right-drag zooms at 0.02 units per pixel of vertical movement. For
                        // example, dragging 50 pixels down adds 1.0 to Z, moving from -2.5 to
                        // -1.5.
                        m_CameraOffset.Z += diffLocationY * 0.02f;

                        // Z is kept within [-3.0, -0.02]. It stays negative and never reaches 0,
                        // so the camera never sits on or passes through the target.
                        if (m_CameraOffset.Z > -0.02f)
                        {
                            m_CameraOffset.Z = -0.02f;
                        }
                        if (m_CameraOffset.Z < -3.0f)
                        {
                            m_CameraOffset.Z = -3.0f;
                        }
                        UpdateCamera();
                    }

                    if (e.Button == MouseButtons.Middle)
                    {
                        float valuePlane = m_CameraOffset.Z;
                        float valueVertical = m_CameraOffset.Z;
                        // Middle-drag pans, and the step is scaled by |Z| so panning feels the
                        // same at any zoom. For example, at Z = -2 a 10-pixel drag moves X by 2 *
                        // 10 * 0.01 = 0.2. X is subtracted and Y added, so the view follows the
                        // pointer.
                        m_CameraOffset.X -= (float)Math.Abs(valuePlane) * (diffLocationX * 0.01f);
                        m_CameraOffset.Y += (float)Math.Abs(valueVertical) * (diffLocationY * 0.01f);

                        // Both pan offsets are clamped to [-1, 1] so the model cannot be panned
                        // out of view.
                        if (m_CameraOffset.X > 1.0f)
                        {
                            m_CameraOffset.X = 1.0f;
                        }
                        if (m_CameraOffset.X < -1.0f)
                        {
                            m_CameraOffset.X = -1.0f;
                        }
                        if (m_CameraOffset.Y > 1.0f)
                        {
                            m_CameraOffset.Y = 1.0f;
                        }
                        if (m_CameraOffset.Y < -1.0f)
                        {
                            m_CameraOffset.Y = -1.0f;
                        }

                        UpdateCamera();
                    }

                    // The sample is stored after both button branches, so each delta is measured
                    // from the last event, not from where the drag began.
                    m_PreviousMouseLocation = e.Location;
                    base.RenderFrame_MouseMove(sender, e);
                    break;
            }
        }

        #endregion // Protected Members

        #region Control Events

        /// <summary>
        /// Bloom button events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        unsafe private void OnBloomClick(object sender, EventArgs e)
        {
            if (m_Bloom == true)
            {
                m_Bloom = false;
            }
            else
            {
                m_Bloom = true;
            }
            // The new bloom state is pushed to the renderer on every click, so the flag and the
            // post-process state match after each toggle.
            m_Scene->GetRenderer()->GetPostProcessManager()->SetBloomState(m_Bloom);
        }

        /// <summary>
        /// Rotate button events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRotateClick(object sender, EventArgs e)
        {
            if (m_Rotate == true)
            {
                m_Rotate = false;
            }
            else
            {
                m_Rotate = true;
            }
        }

        /// <summary>
        /// Rotate Left button events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRotateLeft(object sender, MouseEventArgs e)
        {
            if (this.m_Rotate)
            {
                // Setting Checked from code does not raise Click, so m_Rotate is cleared directly
                // here. This keeps the Rotate button and the flag in step, so continuous rotation
                // never runs together with hold-to-rotate.
                this.m_TSBtnRotate.Checked = false;
                this.m_Rotate = false;
            }
            
            m_RotateLeft = true;
        }

        /// <summary>
        /// Rotate Right button events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRotateRight(object sender, MouseEventArgs e)
        {
            // Same hand-over as the left button: holding a step button ends continuous rotation.
            if (this.m_Rotate)
            {
                this.m_TSBtnRotate.Checked = false;
                this.m_Rotate = false;
            }

            m_RotateRight = true;
        }

        /// <summary>
        /// Rotate button events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnStopRotate(object sender, MouseEventArgs e)
        {
            m_RotateLeft = false;
            m_RotateRight = false;
        }

        /// <summary>
        /// Turn rotation off once the mouse leaves
        /// </summary>
        private void OnRotateLeave(object sender, EventArgs e)
        {
            m_RotateLeft = false;
            m_RotateRight = false;
        }

        /// <summary>
        /// Tell the plugin to switch to default display
        /// </summary>
        unsafe private void SwitchToDefault(object sender, EventArgs e)
        {
            SceneViewMode* viewMode = m_Scene->GetViewMode();
            // Every view-mode switch does nothing when the scene has no view mode object.
            if (viewMode != null)
            {
                viewMode->SetViewMode(SceneViewMode.EViewMode.EVM_DEFAULT);
            }
        }

        /// <summary>
        /// Tell the plugin to switch to wireframe display
        /// </summary>
        unsafe private void SwitchToWireframe(object sender, EventArgs e)
        {
            SceneViewMode* viewMode = m_Scene->GetViewMode();
            if (viewMode != null)
            {
                viewMode->SetViewMode(SceneViewMode.EViewMode.EVM_WIREFRAME);
            }
        }

        /// <summary>
        /// Tell the plugin to switch to texture density display
        /// </summary>
        unsafe private void SwitchToTextureDensity(object sender, EventArgs e)
        {
            SceneViewMode* viewMode = m_Scene->GetViewMode();
            if (viewMode != null)
            {
                viewMode->SetViewMode(SceneViewMode.EViewMode.EVM_TEXTURE_DENSITY_ALPHA);
            }
        }

        /// <summary>
        /// Tell the plugin to switch to texture density without alpha and additive display
        /// </summary>
        unsafe private void SwitchToTextureDensityNoAlpha(object sender, EventArgs e)
        {
            SceneViewMode* viewMode = m_Scene->GetViewMode();
            if (viewMode != null)
            {
                viewMode->SetViewMode(SceneViewMode.EViewMode.EVM_TEXTURE_DENSITY);
            }
        }

        /// <summary>
        /// Tell the plugin to switch to shader irrigation display
        /// </summary>
        unsafe private void SwitchToShaderComplexity(object sender, EventArgs e)
        {
            SceneViewMode* viewMode = m_Scene->GetViewMode();
            if (viewMode != null)
            {
                viewMode->SetViewMode(SceneViewMode.EViewMode.EVM_SHADER_COMPLEXITY_ALPHA);
            }
        }

        /// <summary>
        /// Tell the plugin to switch to shader irrigation without alpha and additive display
        /// </summary>
        unsafe private void SwitchToShaderComplexityNoAlpha(object sender, EventArgs e)
        {
            SceneViewMode* viewMode = m_Scene->GetViewMode();
            if (viewMode != null)
            {
                viewMode->SetViewMode(SceneViewMode.EViewMode.EVM_SHADER_COMPLEXITY);
            }
        }

        /// <summary>
        /// Toggle the visibility of physics objects
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TogglePhysics(object sender, EventArgs e)
        {
            ToolStripButton tsButton = sender as ToolStripButton;
            if (tsButton != null)
            {
                // The toggle state comes from the button's Checked value, which CheckOnClick has
                // already flipped.
                Byte isVisible = (Byte)(tsButton.Checked ? 1 : 0);
                m_PhysicsVisible = (isVisible != 0) ? true : false;

                if (isVisible == 1)
                {
                    // Check the current selection
                    SelectionEventArgs args = new SelectionEventArgs(SelectionManager.Instance.CurrentSelection);
                    // Replays the current selection through the selection handler so the physics
                    // shape of an item already selected is loaded now, without waiting for a new
                    // selection.
                    this.SelectManager_ObjectsSelected(null, args);
                }
                else
                {
                    // Turning the toggle off removes the shape at once, without waiting for the
                    // next selection.
                    RemoveActivePhysics();
                }
            }
        }

        /// <summary>
        /// Syncs the tool's view mode with the plugin's
        /// </summary>
        unsafe private void CheckSceneViewMode()
        {
            SceneViewMode* viewMode = m_Scene->GetViewMode();
            if (viewMode != null)
            {
                // Re-applies the scene's own current mode so the tool and the plugin agree on it.
                viewMode->SetViewMode(viewMode->GetViewMode());
            }
        }

        /// <summary>
        /// Objects have been deselected - clear the scene
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void SelectManager_ObjectsDeselected(object sender, SelectionEventArgs e)
        {
            // The camera is updated after clearing so the next preview starts from the current
            // camera settings.
            ClearScene();
            UpdateCamera();
        }

        /// <summary>
        /// Objects have been selected - update the visuals
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        unsafe internal void SelectManager_ObjectsSelected(object sender, SelectionEventArgs e)
        {
            // Only update while the preview panel is visible
            if (Visible && !IsDisposed)
            {
                SelectionSet selection = e.Selection;
                // Only a single selection is previewed. Empty or multiple selections leave the
                // current scene unchanged.
                if (selection.Count == 1) // only support 1 object for now
                {
                    ISelectable selectable = selection[0];
                    // The old physics shape is removed first, so it does not remain when the new
                    // selection has none.
                    RemoveActivePhysics();

                    // A resource is tested against each type in turn. One that matches none of
                    // them changes nothing but the physics removal above. An invalid resource is
                    // also skipped.
                    if (selectable is Resource)
                    {
                        // Try and switch the active visual
                        VisualResource visualResource = selectable as VisualResource;
                        if (visualResource != null)
                        {
                            if (visualResource.Valid)
                            {
                                SwitchActiveVisual(visualResource);
                            }
                        }

                        // Switch the active texture to the selected if a texture was selected in the Resource Manager
                        TextureResource textureResource = selectable as TextureResource;
                        if (textureResource != null)
                        {
                            if (textureResource.Valid)
                            {
                                SwitchActiveTexture(textureResource);
                            }
                        }

                        // Switch the animation to the selected if an animation was selected in the Resource Manager

                        AnimationResource animationResource = selectable as AnimationResource;
                        if (animationResource != null)
                        {
                            if (animationResource.Valid)
                            {
                                // Animations are only loaded into the resource manager here. The
                                // active visual is not switched.
                                animationResource.Load(LSFrameworkInstances.GetResourceManager());
                            }
                        }

                        MaterialResource materialResource = selectable as MaterialResource;
                        if (materialResource != null)
                        {
                            if (materialResource.Valid)
                            {
                                SwitchActiveMaterial(materialResource);
                            }
                        }

                        PhysicsResource physicsResource = selectable as PhysicsResource;
                        if (physicsResource != null)
                        {
                            if (physicsResource.Valid)
                            {
                                // A selected physics resource is shown whether or not the physics
                                // toggle is on. Entities, below, show physics only when it is on.
                                SwitchActivePhysics(physicsResource, true);
                            }
                        }
                    }
                    else
                    {
                        Entity entity = selectable as Entity;
                        if (entity != null)
                        {
                            if (!string.IsNullOrEmpty(entity.VisualResourceID))
                            {
                                VisualResource visualResource;

                                // The Guid constructor throws if the stored ID is not in a GUID
                                // format.
                                Guid visualResGuid = new Guid(entity.VisualResourceID);
                                Resource tempVisualResource = ResourceManager.Instance.GetResource(visualResGuid);
                                if (tempVisualResource != null)
                                {
                                    visualResource = tempVisualResource as VisualResource;
                                    if (visualResource != null)
                                    {
                                        if (visualResource.Valid)
                                        {
                                            SwitchActiveVisual(visualResource);
                                        }
                                    }
                                }

                                // Entity physics is loaded only while the physics toggle is
                                // checked.
                                if (m_PhysicsVisible)
                                {
                                    if (!string.IsNullOrEmpty(entity.PhysicsResourceID))
                                    {
                                        Guid physicsResGuid = new Guid(entity.PhysicsResourceID);
                                        Resource tempPhysicsResource = ResourceManager.Instance.GetResource(physicsResGuid);
                                        if (tempPhysicsResource != null)
                                        {
                                            // If the resource is not a PhysicsResource, the cast
                                            // yields null and that null is passed on.
                                            SwitchActivePhysics(tempPhysicsResource as PhysicsResource, false);
                                        }
                                    }
                                }
                            }
                            else if (entity.TypeId == "prefab") // Handle Prefab selection
                            {
                                SwitchPrefabVisual(entity as MPrefab);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Disposes of the preview dialog
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The finally block ensures base disposal runs even if OnCleanup throws.
                try
                {
                    OnCleanup();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // On finalizer disposal OnCleanup is skipped and only the base class disposes.
                base.Dispose(false);
            }
        }
    }

    #endregion
}
