/*
 * Defines an empty 300 by 300 Windows Forms form titled AddModelWizard whose only owned resource
 * is a components container. The constructor builds the form through InitializeComponent, and
 * Dispose releases that container before the base form.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DortaLor
{
	public class AddModelWizard : System.Windows.Forms.Form
	{
		public AddModelWizard()
		{
					//
					// Required for Windows Form Designer support
					//
					bool initialized = false;
					// If InitializeComponent throws, initialized stays false and the finally block
					// disposes the half-built form before the exception propagates.
					try
					{
						InitializeComponent();
						initialized = true;
					}
					finally
					{
						if (!initialized)
						{
							base.Dispose(true);
						}
					}
		}

		protected override void Dispose(bool b )
		{
            if (b)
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
                base.Dispose(false);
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
            this.Text = "AddModelWizard";
            this.Padding = new System.Windows.Forms.Padding(0);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion

        private System.ComponentModel.Container components;
    }
				
}
