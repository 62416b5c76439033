/*
 * Dockable list panel for lights, built on EntityPanel around an entity controller. The
 * constructor sets the name that the plugin's panel lookups use, makes closing hide the panel
 * rather than dispose it, and adds a toolbar button that toggles light gizmos. Editor start and
 * stop events reach it through the handlers exposed here. Level load and unload reach it through
 * the Engine_ methods, which re-run the base filtering.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using AlnoTix;


namespace DortaLor
{
    public class LightPanel : EntityPanel
    {
        private System.ComponentModel.Container components;

        /// <summary>
        /// The plugin passes its MLightManager as the controller and null for the button image.
        /// </summary>
        public LightPanel(EntityController controller, Image buttonImage):
        base(controller, buttonImage)
        {
            Hide();
            InitializeComponent();

            // Must stay "LightPanel": LightPlugin finds this instance with GetPanel("LightPanel").
            Name = "LightPanel";
            // Closing hides the panel instead of disposing it, so the single registered instance
            // can be shown again by the plugin's toolbar button.
            HideOnClose = true;
            DisplayPalettes = false;

            ToolStripButton lButton;
            Assembly assembly = Assembly.GetExecutingAssembly();
            System.Resources.ResourceManager lResourceManager = new System.Resources.ResourceManager("LSFrameworkPlugin.Icons", assembly);

            lButton = new ToolStripButton();
            lButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            lButton.Image = (System.Drawing.Image)lResourceManager.GetObject("ToggleLights");
            // Magenta pixels in the icon are drawn transparent.
            lButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            lButton.Size = new System.Drawing.Size(23, 22);
            lButton.Click += new System.EventHandler(this.btn_ToggleGizmos_Click);
            toolStripActions.Items.Add(lButton);
        }

        /// <summary>
        /// Activation re-enables the panel; deactivation does nothing, so the panel stays enabled
        /// after editor mode stops.
        /// </summary>
        public override EventHandler EditorStartedHandler
        {
            get { return OnEditorModeActivated; }
        }

        public override EventHandler EditorStoppedHandler
        {
            get { return OnEditorModeDeactivated; }
        }

        public void OnEditorModeActivated(object sender, EventArgs e)
        {
            Enabled = true;
        }
        public void OnEditorModeDeactivated(object sender, EventArgs e)
        {
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Size = new System.Drawing.Size(300, 300);
            this.Text = "Lights";
            this.Padding = new Padding(0);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
                    // This sits in finally so base cleanup still runs if disposing the container
                    // throws.
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        protected void btn_ToggleGizmos_Click(object sender, EventArgs e)
        {
            MGizmoManager.Instance.ToggleGizmos(EGizmoType.eGizmoType_Light);
        }

        /// <summary>
        /// The list shows the objects of the level once it is loaded, and empties when it unloads.
        /// </summary>
        public void Engine_OnLoaded(object sender, EventArgs e)
        {
            ApplyFilters();
        }

        public void Engine_OnUnloaded(object sender, EventArgs e)
        {
            ApplyFilters();
        }
    }
}
