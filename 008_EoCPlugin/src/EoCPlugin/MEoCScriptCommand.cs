using System;
using System.Windows.Forms;

using DortaLor;
using AlnoTix;

namespace EoCPlugin
{
	public partial class MEoCScriptCommand : MScriptCommand
	{
		/// <summary>
		/// Puts the GUID of the object picked in the dialog into the witness field; a cancelled
		/// dialog leaves the field as it was.
		/// </summary>
		private void HitExtender_Labeled_ButtonClick_SetEventTarget(object sender, EventArgs e)
		{
			SelectObjectDialog objDialog = new SelectObjectDialog(1);
			if (objDialog.ShowDialog() == DialogResult.OK)
			{
				HitExtender_Labeled_WitnessCommand.Text = objDialog.GetSelectedObject().GUID.ToString();
			}
		}

	}
}
