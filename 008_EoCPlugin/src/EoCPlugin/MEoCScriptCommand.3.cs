using System;
using System.Windows.Forms;

using DortaLor;
using AlnoTix;

namespace EoCPlugin
{
	public partial class MEoCScriptCommand : MScriptCommand
	{
		/// <summary>
		/// Fills the trigger target field with the GUID of the picked object; this picker passes 0
		/// to the dialog, unlike the character pickers, which pass 1.
		/// </summary>
		private void HitExtender_Labeled_ButtonClick_SetTriggerTeam(object sender, EventArgs e)
		{
			SelectObjectDialog objDialog = new SelectObjectDialog(0);
			if (objDialog.ShowDialog() == DialogResult.OK)
			{
				HitExtender_Labeled_SetTriggerTeamTriggerTarget.Text = objDialog.GetSelectedObject().GUID.ToString();
			}
		}
	}
}
