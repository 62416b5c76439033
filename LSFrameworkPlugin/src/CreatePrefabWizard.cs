using System;
using System.ComponentModel;
using System.Windows.Forms;
using AlnoTix;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms.Design;

namespace DortaLor
{
	/// <summary>
	/// Wizard variant of the base object wizard that offers only the prefab type.
	/// </summary>
	public class CreatePrefabWizard : CreateObjectWizard
	{
		// Standard boilerplate objects
		private System.ComponentModel.Container components;

		#region Class Implementation / Public Interface / Constructor / Destructor
		public CreatePrefabWizard()
		{
			// Set to true only once setup finishes, so a throw during InitializeComponent disposes
			// the partly built form in the finally block.
			bool dispose = false;
			try
			{
				//
				// Required for Designer Support
				//
				InitializeComponent();

				dispose = true;
			}
			finally
			{
				if (!dispose) Dispose();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Designer-generated Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.CreatePrefabWizard_Load);
		}
		#endregion

		private void CreatePrefabWizard_Load(object sender, System.EventArgs e)
		{
			// Replaces the type list from the base wizard, leaving "prefab" as the only choice.
			cbbType.Items.Clear();
			cbbType.Items.Add("prefab");			
			// Attach the handler before selecting, so setting SelectedIndex below already raises
			// it.
			cbbType.SelectedIndexChanged += new System.EventHandler(this.cbbType_SelectedPrefabChanged);			
			cbbType.SelectedIndex = 0;					
		}		

		/// <summary>
		/// A prefab gets a name of its own kind until one is typed.
		/// </summary>
		private void cbbType_SelectedPrefabChanged(object sender, System.EventArgs e)
		{
			if (string.IsNullOrEmpty(txtName.Text))
				txtName.Text = "NewPrefab";
		}

		/// <summary>
		/// The prefab is made from the selected objects.
		/// </summary>
		protected override bool CreateObject(string type, string name)
		{
			return MPrefabManager.Instance.CreatePrefab(name, SelectionManager.Instance.CurrentSelection) != null;
		}
	}
}
