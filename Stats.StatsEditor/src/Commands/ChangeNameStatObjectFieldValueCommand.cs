/*
 * Renames a StatObject through its NameStatObjectField as an undoable command, and keeps the
 * container key and dependent sub-stats in step. When the definition allows sub-stats and the
 * renamed stat is not one itself, the sub-stats whose BaseClass is this stat are collected before
 * the rename. Each of them gets UpdateBaseClassName afterwards. The stat is removed under its old
 * key and added under the new one. If that Add throws, the old key and name are restored and the
 * exception is rethrown.
 */
using System.Collections.Generic;

namespace Stats.StatsEditor.Commands
{
    using System;
    using StatsDataModel.Stats.Fields;
    using UiLibrary.Commands;
    using System.Linq;
    using StatsDataModel.Stats.Object;

    public sealed class ChangeNameStatObjectFieldValueCommand : Command
    {
        private readonly NameStatObjectField m_StatObjectField;
        private string m_NewValue;

        public ChangeNameStatObjectFieldValueCommand(NameStatObjectField statObjectField, string name)
            : base(string.Format("Change {0} value",
                                 statObjectField.Name))
        {
            if (statObjectField == null)
            {
                throw new ArgumentNullException(nameof(statObjectField));
            }

            m_StatObjectField = statObjectField;
            m_NewValue = name;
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
            // Stays null when the stat cannot have sub-stats or is itself a sub-stat, which skips
            // the base class update below.
            List<StatObject> oldSubStats = null;
            if (m_StatObjectField.StatObjectFieldDefinition.Owner.Owner.CanHaveSubStats
             && !m_StatObjectField.Owner.Owner.IsSubStat)
            {
                // Sub-stats are matched by reference to this parent, searching every item in the
                // container reached through the parent's Owner.Owner.
                var parentOldStat = m_StatObjectField.Owner.Owner;
                // Sub-Stats should get a new base class
                oldSubStats = parentOldStat.Owner.Owner.Container.Items.Values
                    .Where(s => (s.IsSubStat) && s.BaseClass == parentOldStat).ToList();
            }

            var oldName = m_StatObjectField.StatObjectName;
            m_StatObjectField.StatObjectName = m_NewValue;
            // The stat is re-keyed under the new name; the grid's cell refuses an empty or taken
            // name before this command is made.
            m_StatObjectField.Owner.Owner.Owner.Items.Remove(oldName);
            // If the Add fails, the stat goes back under oldName and its name is restored.
            // m_NewValue is still unchanged at that point, so the command holds the same target
            // name as before the attempt.
            try
            {
                m_StatObjectField.Owner.Owner.Owner.Items.Add(m_NewValue, m_StatObjectField.Owner.Owner);
            }
            catch
            {
                m_StatObjectField.Owner.Owner.Owner.Items.Add(oldName, m_StatObjectField.Owner.Owner);
                m_StatObjectField.StatObjectName = oldName;
                throw;
            }
            
            if (oldSubStats != null)
            {
                foreach (var oldSubStat in oldSubStats)
                {
                    oldSubStat.UpdateBaseClassName();
                }
            }

            // Set only after the re-key succeeds, so the next Undo or Redo swaps back to the old
            // name.
            m_NewValue = oldName;
        }
    }
}
