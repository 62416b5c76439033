/*
 * Changes a field definition's column color as an undoable command and marks the definition
 * manager as modified. Swap exchanges the stored color with the definition's current color, so Do,
 * Undo and Redo each switch between the two values. The manager's IsModified flag is captured at
 * construction and applied during Undo.
 */
using System;

using UiLibrary.Commands;

using Stats.StatsDataModel.Stats.Definitions;
using Stats.StatsDataModel.Stats.Definitions.Fields;

namespace Stats.StatsEditor.Commands
{
    /// <summary>
    /// Command for changing column color
    /// </summary>
    public sealed class ChangeStatObjectFieldDefinitionColorCommand : Command
    {
        #region Private fields

        /// <summary>
        /// The definition whose Color is swapped.
        /// </summary>
        private readonly StatObjectFieldDefinition fieldDefinition;

        /// <summary>
        /// Color hex string
        /// </summary>
        private string colorString;

        /// <summary>
        /// Snapshot of the manager's IsModified flag, taken when the command is built, not when Do
        /// runs.
        /// </summary>
        private readonly bool isDefinitionModified;

        #endregion

        /// <summary>
        /// Creates an instance of a ChangeStatObjectFieldDefinitionColorCommand
        /// </summary>
        /// <param name="fieldDefinition">StatObjectFieldDefinition</param>
        /// <param name="colorString">Color hex string</param>
        public ChangeStatObjectFieldDefinitionColorCommand(StatObjectFieldDefinition fieldDefinition, string colorString)
            : base(string.Format("Change {0} column color", fieldDefinition?.DisplayName))
        {
            if (null == fieldDefinition)
            {
                throw new ArgumentNullException(nameof(fieldDefinition));
            }

            this.fieldDefinition = fieldDefinition;
            this.colorString = colorString;
            isDefinitionModified = StatObjectDefinitionManager.Instance.IsModified;
        }

        /// <summary>
        /// Executes command
        /// </summary>
        public override void Do()
        {
            base.Do();
            Swap();
            // Do always marks the manager modified. Redo swaps the color but does not set this
            // flag.
            StatObjectDefinitionManager.Instance.IsModified = true;
        }

        /// <summary>
        /// Undoes command
        /// </summary>
        public override void Undo()
        {
            Swap();
            // The snapshot is in effect only while base.Undo runs; afterwards IsModified is set to
            // true.
            StatObjectDefinitionManager.Instance.IsModified = isDefinitionModified;
            base.Undo();
            StatObjectDefinitionManager.Instance.IsModified = true;
        }

        /// <summary>
        /// Redoes command
        /// </summary>
        public override void Redo()
        {
            base.Redo();
            Swap();
        }

        /// <summary>
        /// Swaps values
        /// </summary>
        private void Swap()
        {
            // Holds the color not currently on the definition: the new color before Do, and the
            // previous color after Do.
            string tempColorString = colorString;
            colorString = fieldDefinition.Color;
            fieldDefinition.Color = tempColorString;
        }
    }
}
