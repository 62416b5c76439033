/*
 * Adds a "ViewModes" toolbar group that switches the viewport's render mode and toggles physics
 * mesh display. Start clears the physics flag and builds the buttons. Six plain buttons each call
 * a handler that fetches the current viewport at click time and sets one SceneViewMode value. The
 * seventh is a check button whose state feeds m_ShowPhysics, which other code reads through
 * ShowPhysicsActive. Toggling it also re-applies the current selection. The buttons only exist
 * after Start, since Init does no work.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using AlnoTix;
using ls;

namespace DortaLor
{
    public class ViewModePlugin : IPlugin
    {
        /// <summary>
        /// Mirrors the physics button's Checked state; it is false until the button is first
        /// toggled after Start.
        /// </summary>
        private bool m_ShowPhysics;

        public override bool Init()
        {
            return true;
        }

        public override bool Start()
        {
            m_ShowPhysics = false;
            RegisterToolBar();
            return true;
        }

        public override bool Stop()
        {
            return true;
        }

        /// <summary>
        /// Icons are looked up by name in the assembly's LSFrameworkPlugin.Icons resources; a
        /// missing name gives a null image, not an exception.
        /// </summary>
        public void RegisterToolBar()
        {
            // Declared early but only used for the physics toggle button.
            ToolStripButton lToolStripButton;
            Assembly assembly = Assembly.GetExecutingAssembly();
            System.Resources.ResourceManager lResourceManager = new System.Resources.ResourceManager("LSFrameworkPlugin.Icons", assembly);

            // Default
            ToolStripButton lDefaultButton = new ToolStripButton();
            // Each mode gets its own plain button with no check state, so the toolbar does not
            // mark which mode is active.
            lDefaultButton.Image = (Image)lResourceManager.GetObject("Cube_Shade");
            lDefaultButton.Click += SwitchToDefault;
            lDefaultButton.ToolTipText = "Switch to Default view mode";


            // Wireframe
            ToolStripButton lWireframeButton = new ToolStripButton();
            lWireframeButton.Image = (Image)lResourceManager.GetObject("Cube_Wireframe");
            lWireframeButton.Click += SwitchToWireframe;
            lWireframeButton.ToolTipText = "Switch to Wireframe view mode";

            // TextureDensity
            ToolStripButton lTextureDensityButton = new ToolStripButton();
            lTextureDensityButton.Image = (Image)lResourceManager.GetObject("Cube_CheckersA");
            lTextureDensityButton.Click += SwitchToTextureDensity;
            lTextureDensityButton.ToolTipText = "Switch to Texture Density view mode";

            ToolStripButton lTextureDensityNoAlphaButton = new ToolStripButton();
            lTextureDensityNoAlphaButton.Image = (Image)lResourceManager.GetObject("Cube_Checkers");
            lTextureDensityNoAlphaButton.Click += SwitchToTextureDensityNoAlpha;
            lTextureDensityNoAlphaButton.ToolTipText = "Switch to Texture Density view mode without alpha blending or additive objects";

            // Shader Complexity
            ToolStripButton lShaderComplexityButton = new ToolStripButton();
            lShaderComplexityButton.Image = (Image)lResourceManager.GetObject("Cube_NormalShadeA");
            lShaderComplexityButton.Click += SwitchToShaderComplexity;
            lShaderComplexityButton.ToolTipText = "Switch to Shader Complexity view mode";

            ToolStripButton lShaderComplexityNoAlphaButton = new ToolStripButton();
            lShaderComplexityNoAlphaButton.Image = (Image)lResourceManager.GetObject("Cube_NormalShade");
            lShaderComplexityNoAlphaButton.Click += SwitchToShaderComplexityNoAlpha;
            lShaderComplexityNoAlphaButton.ToolTipText = "Switch to Shader Complexity view mode without alpha blending or additive objects";

            // Physics
            lToolStripButton = new ToolStripButton();
            lToolStripButton.Image = (Image)lResourceManager.GetObject("Physics_Small");
            lToolStripButton.CheckStateChanged += SwitchPhysicsViewMode;
            lToolStripButton.ToolTipText = "Toggle visible physics mesh for selected objects.";
            // CheckOnClick flips Checked on every click, which raises CheckStateChanged, so
            // SwitchPhysicsViewMode runs once per click with the new state.
            lToolStripButton.CheckOnClick = true;

            // Add to toolbar
            ToolBarService lToolBarService = (ToolBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ToolBarService));
            lToolBarService.AddItem(lDefaultButton, "ViewModes");
            lToolBarService.AddItem(lWireframeButton, "ViewModes");
            lToolBarService.AddItem(lTextureDensityButton, "ViewModes");
            lToolBarService.AddItem(lTextureDensityNoAlphaButton, "ViewModes");
            lToolBarService.AddItem(lShaderComplexityButton, "ViewModes");
            lToolBarService.AddItem(lShaderComplexityNoAlphaButton, "ViewModes");
            lToolBarService.AddItem(lToolStripButton, "ViewModes");
        }

        /// <summary>
        /// Each switch handler looks up the viewport on every click, so it acts on whatever scene
        /// view the framework holds at that moment.
        /// </summary>
        public void SwitchToDefault(object sender, EventArgs e)
        {
            ViewportPanel lViewportPanel = ToolFramework.Instance.Viewport;
            lViewportPanel.GetSceneView().GetSceneViewMode().SetViewMode(SceneViewMode.EViewMode.eViewMode_Default);
        }

        public void SwitchToWireframe(object sender, EventArgs e)
        {
            ViewportPanel lViewportPanel = ToolFramework.Instance.Viewport;
            lViewportPanel.GetSceneView().GetSceneViewMode().SetViewMode(SceneViewMode.EViewMode.eViewMode_Wireframe);
        }

        public void SwitchToTextureDensity(object sender, EventArgs e)
        {
            ViewportPanel lViewportPanel = ToolFramework.Instance.Viewport;
            lViewportPanel.GetSceneView().GetSceneViewMode().SetViewMode(SceneViewMode.EViewMode.eViewMode_TextureDensity);
        }

        public void SwitchToTextureDensityNoAlpha(object sender, EventArgs e)
        {
            ViewportPanel lViewportPanel = ToolFramework.Instance.Viewport;
            lViewportPanel.GetSceneView().GetSceneViewMode().SetViewMode(SceneViewMode.EViewMode.eViewMode_TextureDensityNoAlpha);
        }

        public void SwitchToShaderComplexity(object sender, EventArgs e)
        {
            ViewportPanel lViewportPanel = ToolFramework.Instance.Viewport;
            lViewportPanel.GetSceneView().GetSceneViewMode().SetViewMode(SceneViewMode.EViewMode.eViewMode_ShaderComplexity);
        }

        public void SwitchToShaderComplexityNoAlpha(object sender, EventArgs e)
        {
            ViewportPanel lViewportPanel = ToolFramework.Instance.Viewport;
            lViewportPanel.GetSceneView().GetSceneViewMode().SetViewMode(SceneViewMode.EViewMode.eViewMode_ShaderComplexityNoAlpha);
        }

        public void SwitchPhysicsViewMode(object sender, EventArgs e)
        {
            // Only a ToolStripButton sender acts; any other sender leaves the flag unchanged.
            ToolStripButton lToolStripButton = sender as ToolStripButton;
			if (lToolStripButton != null)
			{
				m_ShowPhysics = lToolStripButton.Checked;
				SelectionManager lSelectionManager = SelectionManager.Instance;
				// The selection is read before DeselectAll, and then the same set is selected
				// again. For example, with three objects selected, a toggle leaves the same three
				// selected after a full deselect and reselect, with this plugin as the source of
				// both calls.
				SelectionSet lSelectionSet = lSelectionManager.CurrentSelection;
				lSelectionManager.DeselectAll(this, false);
				lSelectionManager.DoSelect(this, lSelectionSet, false);
			}
        }

        /// <summary>
        /// Current physics display flag, as set by the last toggle; it is false after Start.
        /// </summary>
        public bool ShowPhysicsActive()
        {
            return m_ShowPhysics;
        }
    }
}
