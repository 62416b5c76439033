/*
 * Wraps a TerrainPropertyPanel as the custom control of an EntityPanel and ties the selected
 * terrain's selection overlay to this panel's visibility: the overlay is hidden while the panel
 * shows and shown again when it hides. The base class gets the editor start and stop handlers
 * through the two overridden properties. Starting the editor enables the panel; stopping it
 * changes nothing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;

namespace EoCPlugin
{
	public class TerrainPanel : EntityPanel
	{
	    public TerrainPanel(EntityController controller, Image buttonImage)
            : base(controller, buttonImage)

		{
            // VisibleChanged is attached only inside InitializeComponent, so this Hide runs before
            // OnVisibleChanged can read a CustomControl that is assigned only further down.
            Hide();

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            Name = "TerrainPanel";
            HideOnClose = true;
            DisplayPalettes = false;

		    TerrainPropertyPanel panel = new TerrainPropertyPanel();

            CustomControl = panel;

            splitContainer.SplitterDistance = 120;
		}

        public void OnEditorModeActivated(object sender, EventArgs e)
        {
            this.Enabled = true;
        }

        public void OnEditorModeDeactivated(object sender, EventArgs e)
        {
        }

        public void OnVisibleChanged(object sender, EventArgs e)
        {
            // The cast relies on the constructor having set CustomControl to a
            // TerrainPropertyPanel; with no selected terrain neither branch runs.
            TerrainPropertyPanel panel = (TerrainPropertyPanel)CustomControl;
            if (Visible && panel.SelectedObject != null)
            {
                panel.SelectedObject.HideSelectionOverlay();
            }
            else if (panel.SelectedObject != null)
            {
                panel.SelectedObject.ShowSelectionOverlay();
            }
        }

        public override EventHandler EditorStartedHandler
        {
            get
            {
                return OnEditorModeActivated;
            }
        }
        
        public override EventHandler EditorStoppedHandler
        {
            get
            {
                return OnEditorModeDeactivated;
            }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            try
            {
                if( disposing )
                {
					if(components != null)
						components.Dispose();
				}
            }
            finally
            {
                // Base cleanup sits in finally so it still runs if disposing the components
                // throws.
                base.Dispose( disposing );
            }
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.Size = new System.Drawing.Size(300, 300);
            this.Text = "TerrainPanel";
            this.Padding = new System.Windows.Forms.Padding(0);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.VisibleChanged += new EventHandler(OnVisibleChanged);
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;
		#endregion
    }
}
