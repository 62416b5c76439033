/*
 * Lists the module strings it is given and lets the user choose between opening one or creating a
 * new one; the caller reads the choice through GetSelected and CreateNew once the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DortaLor
{
	public partial class WelcomeScreen : Form
	{
		public WelcomeScreen(List<string> moduleNames)
		{
			InitializeComponent();

			//Populate module names
			foreach (string moduleName in moduleNames)
			{
				list_ExistingModules.Items.Add(moduleName);
			}

			list_ExistingModules.Focus();
		}

		/// <summary>
		/// Double-clicking empty space leaves the dialog open.
		/// </summary>
		private void list_ExistingModules_DoubleClick(object sender, EventArgs e)
		{
			if (list_ExistingModules.SelectedItem != null)
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		/// <summary>
		/// The empty string for no selection is shorter than an identifier, which the caller relies
		/// on.
		/// </summary>
		public string GetSelected()
		{
			if (list_ExistingModules.SelectedItem != null)
			{
				return list_ExistingModules.SelectedItem as string;
			}

			return "";
		}

		public bool CreateNew()
		{
			return radio_New.Checked == true;
		}
	}
}
