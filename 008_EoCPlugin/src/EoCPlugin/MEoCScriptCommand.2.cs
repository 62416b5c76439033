using System;
using System.Windows.Forms;

using DortaLor;
using AlnoTix;

namespace EoCPlugin
{
	public partial class MEoCScriptCommand : MScriptCommand
	{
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
	}
}
