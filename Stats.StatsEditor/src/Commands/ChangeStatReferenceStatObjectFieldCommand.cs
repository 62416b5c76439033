using System;

using UiLibrary.Commands;

using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsEditor.Commands
{
	/// <summary>
	/// Command for changing stat reference field value
	/// </summary>
	public class ChangeStatReferenceStatObjectFieldCommand : Command
	{
		#region Private fields

		private readonly StatReferenceStatObjectField statObjectField;

		private string statName;

		#endregion

		/// <summary>
		/// Creates an instance of a ChangeStatReferenceStatObjectFieldCommand
		/// </summary>
		/// <param name="statObjectField">StatReferenceStatObjectField</param>
		/// <param name="statName">Stat name</param>
		public ChangeStatReferenceStatObjectFieldCommand(StatReferenceStatObjectField statObjectField, string statName)
			: base(string.Format("Change {0} value", statObjectField.Name), true)
		{
			if (null == statObjectField)
			{
				throw new ArgumentNullException(nameof(statObjectField));
			}

			this.statObjectField = statObjectField;
			this.statName = statName;
		}

		/// <summary>
		/// Executes command
		/// </summary>
		public override void Do()
		{
			base.Do();
			SwapValues();
		}

		/// <summary>
		/// Undoes command
		/// </summary>
		public override void Undo()
		{
			SwapValues();
			base.Undo();
		}

		/// <summary>
		/// Redoes command
		/// </summary>
		public override void Redo()
		{
			base.Redo();
			SwapValues();
		}

		/// <summary>
		/// Swaps field values
		/// </summary>
		private void SwapValues()
		{
			// Exchanges the stored name with the field's referenced stat name. The same swap
			// undoes and redoes the change.
			string tempStatName = statName;
			statName = statObjectField.StatObjectName;
			statObjectField.StatObjectName = tempStatName;
		}
	}
}
