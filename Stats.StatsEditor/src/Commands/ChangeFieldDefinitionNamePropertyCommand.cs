/*
 * Renames a StatObjectFieldDefinition undoably and moves it to the new key in its owner's Items
 * dictionary. Each swap applies the stored name, keeps the old one and re-keys, so Do, Undo and
 * Redo run the same code.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using StatsDataModel.Stats.Definitions.Fields;
    using UiLibrary.Commands;

    public class ChangeFieldDefinitionNamePropertyCommand : Command
    {
        private readonly StatObjectFieldDefinition m_FieldDefinition;
        private string m_Name;

        public ChangeFieldDefinitionNamePropertyCommand(StatObjectFieldDefinition fieldDefinition, string name)
            : base("Change Name value")
        {
            if (fieldDefinition == null)
            {
                throw new ArgumentNullException(nameof(fieldDefinition));
            }

            m_FieldDefinition = fieldDefinition;
            m_Name = name;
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
            string lastValue = m_FieldDefinition.Name;
            m_FieldDefinition.Name = m_Name;
            m_Name = lastValue;
            // The old key is removed before the new one is added, so renaming to the same name
            // just removes and re-adds the entry. The Add throws if a different definition already
            // has the new name.
            m_FieldDefinition.Owner.Items.Remove(lastValue);
            m_FieldDefinition.Owner.Items.Add(m_FieldDefinition.Name, m_FieldDefinition);
        }
    }
}
