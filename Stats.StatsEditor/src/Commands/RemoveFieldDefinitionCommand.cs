/*
 * Removes a field definition from a stat definition's container as an undoable command. It
 * includes a child command that deselects the field. Do and Redo run the base class first, then
 * remove the field and shift later indexes down. Undo shifts indexes back up and re-adds the field
 * before the base undo reverses the deselection. The removed field keeps its own Index, which
 * tells Undo which slot to reopen.
 */
using System;
using System.Linq;

using UiLibrary.Commands;

using Stats.StatsDataModel.Stats.Definitions;
using Stats.StatsDataModel.Stats.Definitions.Fields;

namespace Stats.StatsEditor.Commands
{
    /// <summary>
    /// Command for removing StatObjectFieldDefinition from StatObjectContainer
    /// </summary>
    public sealed class RemoveFieldDefinitionCommand : Command
    {
        #region Private fields

        /// <summary>
        /// StatObjectDefinition
        /// </summary>
        private readonly StatObjectDefinition m_StatDefinition;

        /// <summary>
        /// StatObjectFieldDefinition
        /// </summary>
        private readonly StatObjectFieldDefinition m_FieldDefinition;

        #endregion

        /// <summary>
        /// Creates an instance of a RemoveFieldDefinitionCommand
        /// </summary>
        /// <param name="statDefinition">StatObjectDefinition</param>
        /// <param name="fieldDefinition">StatObjectFieldDefinition</param>
        public RemoveFieldDefinitionCommand(StatObjectDefinition statDefinition, StatObjectFieldDefinition fieldDefinition)
            : base(string.Format("Remove {0}", fieldDefinition?.Name))
        {
            if (null == statDefinition)
            {
                throw new ArgumentNullException(nameof(statDefinition));
            }

            if (null == fieldDefinition)
            {
                throw new ArgumentNullException(nameof(fieldDefinition));
            }

            m_StatDefinition = statDefinition;
            m_FieldDefinition = fieldDefinition;
            // The deselection is queued even if the field is not selected.
            Commands.Add(new ChangeFieldDefinitionIsSelectedCommand(fieldDefinition, false));
        }

        /// <summary>
        /// Executes command
        /// </summary>
        public override void Do()
        {
            // The base Do runs first, so the deselection is applied while the field is still in
            // the container.
            base.Do();
            RemoveFieldDefinition();
        }

        /// <summary>
        /// Undoes command
        /// </summary>
        public override void Undo()
        {
            // The field is back in the container before the base undo restores its selection.
            AddFieldDefinition();
            base.Undo();
        }

        /// <summary>
        /// Redoes command
        /// </summary>
        public override void Redo()
        {
            base.Redo();
            RemoveFieldDefinition();
        }

        /// <summary>
        /// Removes StatObjectFieldDefinition from StatObjectContainer
        /// </summary>
        private void RemoveFieldDefinition()
        {
            // The field is removed by its Name key, and clearing Owner detaches it from the
            // container.
            m_StatDefinition.Container.Items.Remove(m_FieldDefinition.Name);
            m_FieldDefinition.Owner = null;
            // Only the remaining fields shift, and the removed field keeps its Index. Example:
            // removing the field at 2 from 0..4 leaves 0,1,2,3, and the field still holds 2.
            foreach (StatObjectFieldDefinition definition in
                m_StatDefinition.Container.Items.Values.Where(
                    definition => definition.Index > m_FieldDefinition.Index))
            {
                definition.Index--;
            }
        }

        /// <summary>
        /// Adds StatObjectFieldDefinition from StatObjectContainer
        /// </summary>
        private void AddFieldDefinition()
        {
            // The shift runs before the Add, so the returning field is not moved. Example: 0,1,2,3
            // become 0,1,3,4, and the field fills 2 again.
            foreach (StatObjectFieldDefinition definition in
                m_StatDefinition.Container.Items.Values.Where(
                    definition => definition.Index >= m_FieldDefinition.Index))
            {
                definition.Index++;
            }

            // Init receives the container before the field is added back under its Name.
            m_FieldDefinition.Init(m_StatDefinition.Container);
            m_StatDefinition.Container.Items.Add(m_FieldDefinition.Name, m_FieldDefinition);
        }
    }
}
