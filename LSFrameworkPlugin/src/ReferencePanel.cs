using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using AlnoTix;

namespace DortaLor
{
	/// <summary>
	/// Summary description for ReferencePanel.
	/// </summary>
	public class ReferencePanel : EntityPanel
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ReferencePanel(EntityController controller, System.Drawing.Image buttonImage):
			base(controller, buttonImage)
		{
			try 
			{
				//
				// Required for Windows.Forms Class Composition Designer support
				//
				this.Hide();
				InitializeComponent();
				// The panel service looks panels up by this name, so it must match the
				// "ReferencePanel" key used in ReferencePlugin.
				this.Name = "ReferencePanel";
				// Closing only hides the panel, so the instance registered at startup stays
				// reachable through the panel service.
				this.HideOnClose		= true;
				this.DisplayPalettes	= false;

				#region buttons
				// add our buttons
				ToolStripButton btn_Toggle		= new ToolStripButton();
				
				// Both this panel and the plugin read their icons from the same embedded resource
				// set.
				System.Resources.ResourceManager resources		= new System.Resources.ResourceManager( "LSFrameworkPlugin.Icons", Assembly.GetExecutingAssembly() );

				btn_Toggle.DisplayStyle			= ToolStripItemDisplayStyle.Image;
				btn_Toggle.Image				= (Image)resources.GetObject("Dummy_Toggle_All");
				// Magenta pixels in the icon are drawn as transparent.
				btn_Toggle.ImageTransparentColor= Color.Magenta;
				btn_Toggle.Size					= new System.Drawing.Size(23, 22);
				btn_Toggle.ToolTipText			= "Toggle references";
				btn_Toggle.Click				+= new System.EventHandler(this.btn_Toggle_Click);

				toolStripActions.Items.Add(btn_Toggle);
				#endregion // buttons
			}
			catch
			{
				// A half-built panel is disposed before rethrowing, so a failed construction
				// leaves no undisposed control behind.
				Dispose();
				throw;
			}
		}

		override public EventHandler EditorStartedHandler
		{
			get
			{
				// A new delegate is returned on each get, so unsubscribing needs a delegate built
				// from the same method, not a stored instance.
				return new EventHandler(OnEditorModeActivated);
			}
		}
		override public EventHandler EditorStoppedHandler
		{
			get
			{
				return new EventHandler(OnEditorModeDeactivated);
			}
		}

		public void OnEditorModeActivated(object sender, EventArgs e)
		{
			this.Enabled = true;
		}

		public void OnEditorModeDeactivated(object sender, EventArgs e)
		{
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
					if (components != null) 
					{
						components.Dispose();
					}
				}
			}
			finally
			{
				// Runs even if disposing the components throws, so the base panel is always
				// released.
				base.Dispose( disposing );
			}
		}

		protected void btn_Toggle_Click(object sender, System.EventArgs e)
		{
			// Acts on the shared manager instance, the same one the plugin clears on unload and
			// exit.
			MReferenceManager.Instance.ToggleReferences();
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
			this.Text = "References";
			this.Padding = new System.Windows.Forms.Padding(0);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

		}
		#endregion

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
