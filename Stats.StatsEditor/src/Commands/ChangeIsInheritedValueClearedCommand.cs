using System;

using Stats.StatsDataModel.Stats.Fields;

using UiLibrary.Commands;

namespace Stats.StatsEditor.Commands
{
    /// <summary>
    /// Command for changing is cleared flag value
    /// </summary>
    public sealed class ChangeIsInheritedValueClearedCommand : Command
    {
        #region Private fields

        private readonly StatObjectField m_Field;

        private bool m_IsInheritedValue;

        #endregion

        /// <summary>
        /// Creates an instance of a ChangeIsInheritedValueClearedCommand
        /// </summary>
        /// <param name="field">StatObjectField</param>
        /// <param name="isInheritedValue">Flag value</param>
        public ChangeIsInheritedValueClearedCommand(StatObjectField field, bool isInheritedValue)
            : base(string.Format("{0} {1} field to inherit parent value", isInheritedValue ? "Enable" : "Disable", field.Name))
        {
            if (null == field)
            {
                throw new ArgumentNullException(nameof(field));
            }

            m_Field = field;
            m_IsInheritedValue = isInheritedValue;
        }

        /// <summary>
        /// Executes command
        /// </summary>
        public override void Do()
        {
            base.Do();
            Swap();
        }

        /// <summary>
        /// Undoes command
        /// </summary>
        public override void Undo()
        {
            Swap();
            base.Undo();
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
        /// Swaps value
        /// </summary>
        private void Swap()
        {
            // The stored flag and the field's flag trade places. A second swap restores the
            // original state.
            bool tempIsInheritedValue = m_IsInheritedValue;
            m_IsInheritedValue = m_Field.IsInheritedValueCleared;
            m_Field.IsInheritedValueCleared = tempIsInheritedValue;
        }
    }
}
