using System;
using System.Windows.Forms;

using DortaLor;
using AlnoTix;

namespace EoCPlugin
{
	/// <summary>
	/// The game's script command editor: pickers that fill a command's object fields with the
	/// GUID of an object chosen in the select-object dialog.
	/// </summary>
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

		/// <summary>
		/// Puts the picked character's GUID into the field as text; the dialog is created with
		/// argument 1, as for the witness picker.
		/// </summary>
		private void HitExtender_Labeled_ButtonClick_SetCharacterAnimationSpeed_Character(object sender, EventArgs e)
		{
			SelectObjectDialog objDialog = new SelectObjectDialog(1);
			if (objDialog.ShowDialog() == DialogResult.OK)
			{
				HitExtender_Labeled_SetCharacterAnimationSpeed_Character.Text = objDialog.GetSelectedObject().GUID.ToString();
			}
		}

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
