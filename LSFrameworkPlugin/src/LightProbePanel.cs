/*
 * Builds the dockable "Light Probes" panel, whose toolbar gets three image buttons: toggle
 * light-probe gizmos, render the selected probes and render all probes. Clicks go to the
 * MGizmoManager and MLightProbeManager singletons, and the selected-render path first filters the
 * editor selection down to MLightProbe objects. The editor start handler enables the panel. Engine
 * start, engine unload and level-template load events each reapply the list filters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

using UiLibrary;
using UiLibrary.Styles;

using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Panel with the light probe actions.
    /// </summary>
    public class LightProbePanel : EntityPanel
    {
        private System.ComponentModel.Container components;

        #region Properties

        /// <summary>
        /// Each get returns a new delegate wrapping OnEditorModeActivated. Delegate equality
        /// compares target and method, so a later unsubscribe with another instance still removes
        /// the handler.
        /// </summary>
        public override EventHandler EditorStartedHandler
        {
            get
            {
                return new EventHandler( OnEditorModeActivated );
            }
        }

        public override EventHandler EditorStoppedHandler
        {
            get
            {
                return new EventHandler( OnEditorModeDeactivated );
            }
        }

        #endregion

        #region Event handling

        public void OnEditorModeActivated( object sender, EventArgs e )
        {
            // Enabling the panel lets its toolbar buttons respond once editor mode is running.
            Enabled = true;
        }

        public void OnEditorModeDeactivated( object sender, EventArgs e )
        {
        }
        #endregion

        #region Constructor/Destructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public LightProbePanel(EntityController controller, Image buttonImage) : base(controller, buttonImage)
        {
         
            try
            {
                // The panel stays hidden while its components and toolbar items are built.
                Hide();
                InitializeComponent();
                // The dark renderer is applied recursively to the tool strips created so far.
                // Buttons added below join toolStripActions and are drawn by that strip's
                // renderer.
                StyleManager.SetToolstripRendererRecursive(this, DarkThemeRenderer.Instance);
                // With HideOnClose set, the close button keeps the panel alive so it can be shown
                // again.
                HideOnClose = true; // hide us instead of closing when the close button is pressed
                DisplayPalettes = false;



                // Add Gizmo button
                System.Resources.ResourceManager resources = new System.Resources.ResourceManager( "LSFrameworkPlugin.Icons", System.Reflection.Assembly.GetExecutingAssembly() );

                ToolStripButton gizmo   = new ToolStripButton();
                gizmo.DisplayStyle      = ToolStripItemDisplayStyle.Image;
                gizmo.Image             = (Image)resources.GetObject("ToggleLights");
                // Magenta pixels in the icon bitmap are drawn as transparent.
                gizmo.ImageTransparentColor = System.Drawing.Color.Magenta;
                gizmo.Size              = new System.Drawing.Size(23, 22);
                gizmo.ToolTipText       = "Toggle gizmos";
                gizmo.Click             += new EventHandler(btn_ToggleGizmos_Click);
                // Items are appended in order, so the toolbar reads gizmos, render selected,
                // render all.
                toolStripActions.Items.Add( gizmo );

                // Add render selected button
                ToolStripButton selected    = new ToolStripButton();
                selected.DisplayStyle       = ToolStripItemDisplayStyle.Image;
                selected.Image              = (Image)resources.GetObject("media-play");
                selected.ImageTransparentColor = System.Drawing.Color.Magenta;
                selected.Size               = new System.Drawing.Size(23, 22);
                selected.ToolTipText        = "Render selected";
                selected.Click              += new EventHandler(btn_RenderSelected_Click);
                toolStripActions.Items.Add( selected );

                // Add render all button
                ToolStripButton all         = new ToolStripButton();
                all.DisplayStyle            = ToolStripItemDisplayStyle.Image;
                all.Image                   = (Image)resources.GetObject("media-fast-forward");
                all.ImageTransparentColor   = System.Drawing.Color.Magenta;
                all.Size                    = new System.Drawing.Size(23, 22);
                all.ToolTipText             = "Render all";
                all.Click                   += new EventHandler( btn_RenderAll_Click );
                toolStripActions.Items.Add( all );
            }
            catch(Exception)
            {
                // On any failure the base implementation is disposed directly before rethrowing,
                // so the override's components disposal does not run on this path.
                base.Dispose(true);
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // On the disposing path the designer container is released first. The finally block
            // makes sure base.Dispose(true) runs even if that throws.
            if (disposing)
            {
                try
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // On the finalizer path only the base cleanup runs.
                base.Dispose(false);
            }
        }

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.Size = new System.Drawing.Size(300, 300);
            this.Name = "LightProbePanel";
            this.Text = "Light Probes";
            this.Padding = new Padding(0, 0, 0, 0);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        void btn_ToggleGizmos_Click( object sender, EventArgs e )
        {
            // Only gizmos of the light-probe type are toggled.
            MGizmoManager.Instance.ToggleGizmos(EGizmoType.eGizmoType_LightProbe);
        }

        void btn_RenderSelected_Click( object sender, EventArgs e )
        {
            // Only MLightProbe entries are kept. For example, a selection of a mesh, a probe and a
            // light yields a list of one probe.
            List<MLightProbe> selectedProbes = new List<MLightProbe>();

            SelectionSet selection = SelectionManager.Instance.m_Selection;
            for (int selectionIdx = 0; selectionIdx < selection.Count; ++selectionIdx)
            {
                MLightProbe lightProbe = selection[selectionIdx] as MLightProbe;
                if (lightProbe != null)
                {
                    selectedProbes.Add(lightProbe);
                }
            }

            // With no probes in the selection, an error is posted and no render is requested.
            if (selectedProbes.Count == 0)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage("Failed to start lightprobe render, no objects selected...");
                return;
            }

            MLightProbeManager.Instance.RenderLightProbes(selectedProbes);
        }

        void btn_RenderAll_Click( object sender, EventArgs e )
        {
            MLightProbeManager.Instance.RenderAllLightProbes(true);
        }

        /// <summary>
        /// The list shows the objects of the level once it has started, and of each level
        /// template loaded into it; it empties when the level unloads.
        /// </summary>
        public void Engine_OnStarted(object sender, EventArgs e)
        {
            // Each of these three handlers calls ApplyFilters, so the list is rebuilt from the
            // current objects.
            ApplyFilters();
        }

        public void Engine_OnUnloaded(object sender, EventArgs e)
        {
            ApplyFilters();
        }

        public void OnLevelTemplateLoaded(object sender, EventArgs e)
        {
            ApplyFilters();
        }
    }
}
