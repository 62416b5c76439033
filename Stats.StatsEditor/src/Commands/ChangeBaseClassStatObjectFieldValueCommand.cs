/*
 * Sets the BaseClassName of a BaseClassStatObjectField as an undoable command. One swap serves Do,
 * Undo and Redo: newValue holds the name to apply, and after each swap it holds the name that was
 * replaced, so repeated calls toggle between the two.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using StatsDataModel.Stats.Fields;
    using UiLibrary.Commands;

    public sealed class ChangeBaseClassStatObjectFieldValueCommand : Command
    {
        private BaseClassStatObjectField statObjectField;
        /// <summary>
        /// The pending base class name. After each swap it holds the previous value for the next
        /// call.
        /// </summary>
        private string newValue;

        public ChangeBaseClassStatObjectFieldValueCommand(BaseClassStatObjectField statObjectField, string baseClassName)
            : base($@"Change {statObjectField.Name} value")
        {
            if (statObjectField == null)
            {
                throw new ArgumentNullException(nameof(statObjectField));
            }

            this.statObjectField = statObjectField;
            newValue = baseClassName;
        }

        public override void Do()
        {
            base.Do();
            SwapValues();
        }

        public override void Undo()
        {
            SwapValues();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            SwapValues();
        }

        private void SwapValues()
        {
            // Example: the field holds "A" and newValue is "B". After Do the field holds "B" and
            // newValue is "A", and Undo restores "A".
            string value = this.statObjectField.BaseClassName;
            this.statObjectField.BaseClassName = newValue;
            newValue = value;
        }
    }
}
