/*
 * Adds a field definition to a stat definition's container as an undoable command. It also bundles
 * child commands that deselect each field selected at construction time and then select the new
 * field. Do and Redo first run the base class, then shift the indexes of later fields up and
 * insert the new one. Undo reverses this order: it removes the field and shifts later indexes down
 * before the base undo runs. The new field's own Index marks the slot it takes, and the fields
 * from that slot onward move one step right.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Stats.StatsDataModel.Stats.Definitions;
using Stats.StatsDataModel.Stats.Definitions.Fields;

using UiLibrary.Commands;

namespace Stats.StatsEditor.Commands
{
    /// <summary>
    /// Command for adding a StatObjectFieldDefinition into a container
    /// </summary>
    public sealed class AddFieldDefinitionCommand : Command
    {
        #region Private fields

        /// <summary>
        /// StatObjectDefinition
        /// </summary>
        private readonly StatObjectDefinition m_StatDefinition;

        /// <summary>
        /// StatObjectFieldDefinition to add
        /// </summary>
        private readonly StatObjectFieldDefinition m_FieldDefinition;

        #endregion

        /// <summary>
        /// Creates an instance of a AddFieldDefinitionCommand
        /// </summary>
        /// <param name="statDefinition">StatObjectDefinition</param>
        /// <param name="fieldDefinition">StatObjectFieldDefinition to add</param>
        public AddFieldDefinitionCommand(StatObjectDefinition statDefinition, StatObjectFieldDefinition fieldDefinition)
            : base("Add field definition")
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
            // The selection snapshot is taken here, when the command is built, not when Do runs.
            // Example: if fields A and C are selected now, the list holds "deselect A" and
            // "deselect C", and the line below appends "select new field".
            List<ChangeFieldDefinitionIsSelectedCommand> commands =
                statDefinition.Container.Items.Values.Where(definition => definition.IsSelected).Select(
                    definition => new ChangeFieldDefinitionIsSelectedCommand(definition, false)).ToList();
            commands.Add(new ChangeFieldDefinitionIsSelectedCommand(fieldDefinition, true));
            if (commands.Any())
            {
                // Registers the selection changes as child commands of this command.
                Commands.AddRange(commands);
            }
        }

        /// <summary>
        /// Executes command
        /// </summary>
        public override void Do()
        {
            // The base Do runs before the field is inserted.
            base.Do();
            AddFieldDefinition();
        }

        /// <summary>
        /// Undoes command
        /// </summary>
        public override void Undo()
        {
            // Undo mirrors Do in reverse: the field leaves the container first, and the base undo
            // runs afterwards.
            RemoveFieldDefinition();
            base.Undo();
        }

        /// <summary>
        /// Redoes command
        /// </summary>
        public override void Redo()
        {
            base.Redo();
            AddFieldDefinition();
        }

        /// <summary>
        /// Removes StatObjectFieldDefinition from StatObjectContainer
        /// </summary>
        private void RemoveFieldDefinition()
        {
            // The field is removed by its Name key, so its Name must be unchanged since it was
            // added; clearing Owner detaches it from the container.
            m_StatDefinition.Container.Items.Remove(m_FieldDefinition.Name);
            m_FieldDefinition.Owner = null;
            // Fields after the removed one close the gap. Example: indexes 0,1,2,3 with the field
            // at 1 become 0,1,2 for the remaining three.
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
            // The shift runs before the Add, so the new field itself is not moved. Example:
            // existing 0,1,2 with the new field at Index 1 become 0,2,3, and the new field then
            // fills 1.
            foreach (StatObjectFieldDefinition definition in
                m_StatDefinition.Container.Items.Values.Where(
                    definition => definition.Index >= m_FieldDefinition.Index))
            {
                definition.Index++;
            }

            // Init receives the container before the field is added under its Name.
            m_FieldDefinition.Init(m_StatDefinition.Container);
            m_StatDefinition.Container.Items.Add(m_FieldDefinition.Name, m_FieldDefinition);
        }
    }
}
