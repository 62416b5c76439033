using System;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

using AlnoTix;
using BelraLor.Controls;
using DortaLor;
using System.Drawing;
using UiLibrary;

namespace EoCPlugin
{
    /// <summary>
    /// A docked panel which will display the level templates.
    /// </summary>
    public partial class LevelTemplatePanel : EntityPanel
    {
        private System.ComponentModel.Container components = null;
        
        #region Initialization & Construction
        /// <summary>
        /// Default constructor. Automatically sets up the initial component placements and
        /// adds the gizmo toggle button to the toolstrip.
        /// </summary>
        public LevelTemplatePanel(EntityController controller, Image buttonImage )
            : base( controller, buttonImage )
        {
            // Set only as the last step, so any exception before it disposes the half-built
            // control before it propagates.
            bool bSuccessfulInit = false;
            try {
                Hide();

                InitializeComponent();

                // Runs after InitializeComponent so the toolstrips it walks already exist; the
                // button added later joins an already styled strip.
                UiLibrary.Styles.StyleManager.SetToolstripRendererRecursive( this, UiLibrary.DarkThemeRenderer.Instance );

                // Set panel state
                HideOnClose = true;
                DisplayPalettes = false;
                DisplayLoad = false;

                //Add the gimzo button
                System.Windows.Forms.ToolStripButton btn_ToggleGizmos = new System.Windows.Forms.ToolStripButton();

                Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager("EoCPlugin.Icons", thisExe);

                btn_ToggleGizmos.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                // "ToggleTriggers" must exist in the EoCPlugin.Icons resources, or the button has
                // no image.
                btn_ToggleGizmos.Image = (Image)rm.GetObject("ToggleTriggers");
                // Magenta pixels in the icon are drawn transparent.
                btn_ToggleGizmos.ImageTransparentColor = System.Drawing.Color.Magenta;
                btn_ToggleGizmos.Size = new System.Drawing.Size(23, 22);
                btn_ToggleGizmos.ToolTipText = "Toggle dummies";
                btn_ToggleGizmos.Click += new System.EventHandler(this.btn_ToggleGizmos_Click);

                this.toolStripActions.Items.Add(btn_ToggleGizmos);
                bSuccessfulInit = true;
            }
            finally {
                if (!bSuccessfulInit)
                    base.Dispose( true );
            }
        }

        #endregion

        #region EntityPanel Implementation

        /// <summary>
        /// Gets the event handler which will be invoked once the TaskMode started
        /// </summary>
        public override EventHandler EditorStartedHandler
        {
            // Each get creates a new delegate, but delegates on the same target and method compare
            // equal, so unsubscribing still works.
            get { return OnEditorModeActivated; }
        }

        /// <summary>
        /// Gets the event handler which will be invoked once the TaskMode stoppped
        /// </summary>
        public override EventHandler EditorStoppedHandler
        {
            get { return OnEditorModeDeactivated; }
        }

        /// <summary>
        /// Enables GUI when the editormode is activated
        /// </summary>
        /// <param name="sender"> Unused </param>
        /// <param name="e"> Unused </param>
        public void OnEditorModeActivated(object sender, EventArgs e)
        {
            // Nothing disables it again; the deactivation handler is empty.
            this.Enabled = true;
        }

        /// <summary>
        /// Called when the editormode is deactivated
        /// </summary>
        /// <param name="sender"> Unused </param>
        /// <param name="e"> Unused </param>
        public void OnEditorModeDeactivated(object sender, EventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// Component initialization function, kinda auto-generated part of code.
        /// </summary>
        /// 
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Size = new System.Drawing.Size( 300, 300 );
            this.Name = "LevelTemplatePanel";
            this.Text = "Level Templates";
            this.Padding = new System.Windows.Forms.Padding(0);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
           
        }

        /// <summary>
        /// Cleanup all used ressources.
        /// </summary>
        /// <param name="disposing">Determines whether or not all resources are disposed</param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose( bool disposing )
        {
            // Base disposal runs even if disposing the components throws.
            if (disposing) {
                try {
                    if (components != null) {
                        components.Dispose();
                    }
                }
                finally {
                    base.Dispose( disposing );
                }
            }
            else
                base.Dispose( disposing );
        }

        protected void btn_ToggleGizmos_Click(object sender, EventArgs e)
        {
            // Only dummy gizmos are toggled; other gizmo types keep their state.
            MGizmoManager.Instance.ToggleGizmos(EGizmoType.GizmoType_Dummy);
        }
        
    }
}
