/*
 * Shows or hides a StatObjectFieldDefinition by setting its IsVisible flag, as an undoable
 * InsignificantCommand. SwapValue trades the stored flag with the definition's current one. Do,
 * Undo and Redo all call it, so each call flips the definition back to the other state.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using Stats.StatsDataModel.Stats.Definitions.Fields;
    using UiLibrary.Commands;

    /// <summary>
    /// Команда для изменения видимости определённой колонки
    /// </summary>
    public class ChangeStatObjectFieldDefinitionIsVisibleCommand : InsignificantCommand
    {
        private readonly StatObjectFieldDefinition statObjectFieldDefinition;

        private bool isVisible;

        /// <summary>
        /// The description text reads "Show" or "Hide" from the requested value. A null definition
        /// still yields a description because of the null-conditional, and the check below then
        /// throws.
        /// </summary>
        public ChangeStatObjectFieldDefinitionIsVisibleCommand(StatObjectFieldDefinition fieldDefinition, bool isVisible)
            : base($"{(isVisible ? "Show" : "Hide")} {fieldDefinition?.DisplayName} field")
        {
            if (null == fieldDefinition)
            {
                throw new ArgumentNullException("fieldDefinition");
            }

            statObjectFieldDefinition = fieldDefinition;
            this.isVisible = isVisible;
        }

        public override void Do()
        {
            base.Do();
            SwapValue();
        }

        public override void Undo()
        {
            SwapValue();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            SwapValue();
        }

        /// <summary>
        /// Example: the definition is visible and the command holds false; Do hides it and keeps
        /// true, and Undo shows it again.
        /// </summary>
        private void SwapValue()
        {
            var oldValue = isVisible;
            isVisible = statObjectFieldDefinition.IsVisible;
            statObjectFieldDefinition.IsVisible = oldValue;
        }
    }
}
