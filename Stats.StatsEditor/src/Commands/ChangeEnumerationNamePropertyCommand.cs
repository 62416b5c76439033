/*
 * Renames an Enumeration undoably and keeps its key in the owner's Enumerations dictionary equal
 * to its name. Each swap writes the stored name, keeps the old one, then removes the old key and
 * adds the enumeration under the new one.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using StatsDataModel.Stats.Types.Enumeration;
    using UiLibrary.Commands;

    internal class ChangeEnumerationNamePropertyCommand : Command
    {
        private readonly Enumeration m_Enumeration;
        private string m_Name;

        public ChangeEnumerationNamePropertyCommand(Enumeration enumeration, string name)
            : base("Change Name value")
        {
            if (enumeration == null)
            {
                throw new ArgumentNullException(nameof(enumeration));
            }

            // A null name is refused here, but an empty one is allowed.
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            m_Enumeration = enumeration;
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
            string lastValue = m_Enumeration.Name;
            m_Enumeration.Name = m_Name;
            m_Name = lastValue;
            // Re-keying needs Owner to be set. The Add throws if another enumeration already owns
            // the new name.
            m_Enumeration.Owner.Enumerations.Remove(lastValue);
            m_Enumeration.Owner.Enumerations.Add(m_Enumeration.Name, m_Enumeration);
        }
    }
}
