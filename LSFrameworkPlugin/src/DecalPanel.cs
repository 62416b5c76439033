/*
 * An entity panel for decals. It hides on close, turns off palette display and adds one toolbar
 * button that toggles decal gizmos. The button image comes from the "LSFrameworkPlugin.Icons"
 * resources of the executing assembly. Editor start and stop handlers are supplied to the base
 * panel through overrides: starting the editor enables the panel, and stopping it leaves the panel
 * as it is.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VisualHint.SmartPropertyGrid;
using ls;
using AlnoTix;

using System.Reflection;
using System.Resources;

namespace DortaLor
{
    public partial class DecalPanel : EntityPanel
    {
        public DecalPanel(EntityController controller,Image buttonImage)
            : base(controller, buttonImage)
        {
            // The panel is hidden before its components and toolbar are set up.
            this.Hide();
            InitializeComponent();
            
            this.Name = "DecalPanel";

            this.HideOnClose = true;
            this.DisplayPalettes = false;

            //add UI features
            {
                System.Reflection.Assembly theAssembly;
                System.Resources.ResourceManager theResourceManager;
                theAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                theResourceManager = new System.Resources.ResourceManager("LSFrameworkPlugin.Icons", theAssembly);

                ToolStripButton toggleGizmos = new ToolStripButton();
                toggleGizmos.DisplayStyle = ToolStripItemDisplayStyle.Image;
                // GetObject returns null when the resource set has no entry of this name, which
                // leaves the button without an image. Magenta pixels are drawn as transparent.
                toggleGizmos.Image = (System.Drawing.Image)theResourceManager.GetObject("ToggleDecal");
                toggleGizmos.ImageTransparentColor = Color.Magenta;
                toggleGizmos.Size = new System.Drawing.Size(23, 22);
                toggleGizmos.Click += new System.EventHandler(this.btn_ToggleGizmos_Click);
                toolStripActions.Items.Add(toggleGizmos);
            }
            AddDecalTypeFilter();
        }
        public override System.EventHandler EditorStartedHandler
        {
            // Each read returns a new delegate. Delegates with the same target and method compare
            // equal, so removing one obtained from a later read still detaches an earlier one.
            get { return new System.EventHandler(OnEditorModeActivated); }
        }   
        public override System.EventHandler EditorStoppedHandler
        {
            get { return new System.EventHandler(OnEditorModeDeactivated); }
        }
        //overridden event handlers
        public void OnEditorModeActivated(System.Object sender,System.EventArgs args)
        {
            Enabled = true;
        }
        public void OnEditorModeDeactivated(System.Object sender,System.EventArgs args)
        {
        }
       
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.Size = new System.Drawing.Size(300,300);
            this.Text = "Decals";
		
            this.Padding = new System.Windows.Forms.Padding(0);

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

        }
        #endregion

        private void InternalDispose()
        {
            if ( this.components != null )
            {
                this.components.Dispose();
            }
        }

        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                this.InternalDispose();
            }
            base.Dispose( disposing );
        }
        protected void btn_ToggleGizmos_Click(object sender, EventArgs e)
        {
            // Goes through the gizmo manager singleton and toggles only the decal gizmo type.
            MGizmoManager.Instance.ToggleGizmos(EGizmoType.eGizmoType_Decal);
        }
        private System.ComponentModel.Container components;
    }
}
