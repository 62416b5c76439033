/*
 * Adds a given variable to a blueprint's variable list as an undoable command, with the variable's
 * name in the command title.
 */
using System;
using Genome.DataModel;
using Genome.DataModel.Variables;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
	class AddVariableCommand : Command
	{
		#region Fields
		/// <summary>
		/// Both references are fixed at construction, and the command keeps no other state.
		/// </summary>
		private readonly AnimationBlueprint blueprint;
		private readonly Variable variable;
		#endregion

		#region Constructors
		public AddVariableCommand(AnimationBlueprint blueprint, Variable variable)
			: base(string.Format("Create {0}", variable.Name))
		{
			if (blueprint == null)
			{
				throw new ArgumentNullException("blueprint");
			}
			if (variable == null)
			{
				throw new ArgumentNullException("variable");
			}
			this.blueprint = blueprint;
			this.variable = variable;
		}
		#endregion
		#region Methods
		public override void Do()
		{
			blueprint.Variables.Variables.Add(variable);
			base.Do();
		}
		public override void Undo()
		{
			blueprint.Variables.Variables.Remove(variable);
			base.Undo();
		}
		/// <summary>
		/// Redo appends again, so the variable lands at the end of the list whatever its earlier
		/// position.
		/// </summary>
		public override void Redo()
		{
			blueprint.Variables.Variables.Add(variable);
			base.Redo();
		}
		#endregion
	}
}
