/*
 * An undoable command that inserts one stat object definition into a definition container keyed by
 * Id. It keeps the container's Index values in order by shifting the neighbouring definitions. Do
 * and Redo call the base first and then insert. Undo removes first and then calls the base,
 * mirroring that order.
 */
using System.Linq;
using Stats.StatsDataModel.Stats.Definitions;
using UiLibrary.Commands;

namespace Stats.StatsEditor.MVVM.ViewModels
{
    public sealed class AddStatObjectDefinitionCommand : Command
    {
        private readonly StatsDefinition m_StatsDefinition;
        private readonly StatObjectDefinition m_StatObjectDefinition;

        public AddStatObjectDefinitionCommand(
            StatsDefinition statsDefinition,
            StatObjectDefinition statObjectDefinition)
            : base("Add stat object definition")
        {
            if (statsDefinition == null)
            {
                throw new System.ArgumentNullException(nameof(statsDefinition));
            }

            if (statObjectDefinition == null)
            {
                throw new System.ArgumentNullException(nameof(statObjectDefinition));
            }

            m_StatsDefinition = statsDefinition;
            m_StatObjectDefinition = statObjectDefinition;
        }

        public override void Do()
        {
            base.Do();
            AddDefinition();
        }

        public override void Undo()
        {
            RemoveDefinition();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            AddDefinition();
        }

        /// <summary>
        /// Shifting runs before the insert so the new definition, whose Index would satisfy the
        /// &gt;= test, is not bumped itself. For example, with indices 0, 1, 2 and an insert at 1,
        /// the old 1 and 2 become 2 and 3, and the new item takes 1.
        /// </summary>
        private void AddDefinition()
        {
            var subsequentDefinitions = m_StatsDefinition.Container.Items.Values
                .Where(definition => definition.Index >= m_StatObjectDefinition.Index);

            foreach (var definition in subsequentDefinitions)
            {
                definition.Index++;
            }

            m_StatsDefinition.Container.Items.Add(m_StatObjectDefinition.Id, m_StatObjectDefinition);
        }

        /// <summary>
        /// Removing first and then decrementing only indices strictly greater than the removed one
        /// undoes exactly the shift made by AddDefinition. In the example above, 2 and 3 return to
        /// 1 and 2.
        /// </summary>
        private void RemoveDefinition()
        {
            m_StatsDefinition.Container.Items.Remove(m_StatObjectDefinition.Id);

            var subsequentDefinitions = m_StatsDefinition.Container.Items.Values
                .Where(definition => definition.Index > m_StatObjectDefinition.Index);

            foreach (var definition in subsequentDefinitions)
            {
                definition.Index--;
            }
        }
    }
}
