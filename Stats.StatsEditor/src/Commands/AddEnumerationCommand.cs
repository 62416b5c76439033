/*
 * Inserts an Enumeration into the container of an EnumerationModel as an undoable command, keeping
 * the Index values of the container's enumerations in a gapless order. Do and Redo call
 * AddEnumeration after the base step, and Undo calls RemoveEnumeration before it. Adding moves
 * every enumeration at or after the new one's Index up by one, and removing moves those after it
 * down by one.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using System.Linq;
    using StatsDataModel.Stats.Types.Enumeration;
    using UiLibrary.Commands;

    internal class AddEnumerationCommand : Command
    {
        /// <summary>
        /// The enumeration being added: its Index picks its slot and its Name is its key in the
        /// container.
        /// </summary>
        private readonly Enumeration m_Enumeration;
        private readonly EnumerationModel m_EnumerationModel;

        public AddEnumerationCommand(EnumerationModel enumerationModel, Enumeration enumeration)
            : base("Add enumeration")
        {
            if (enumerationModel == null)
            {
                throw new ArgumentNullException(nameof(enumerationModel));
            }
            if (enumeration == null)
            {
                throw new ArgumentNullException(nameof(enumeration));
            }

            m_EnumerationModel = enumerationModel;
            m_Enumeration = enumeration;
        }

        public override void Do()
        {
            base.Do();
            AddEnumeration();
        }

        public override void Undo()
        {
            RemoveEnumeration();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            AddEnumeration();
        }

        private void AddEnumeration()
        {
            // Example: with indices 0, 1, 2 and a new enumeration at Index 1, the old 1 and 2
            // become 2 and 3, which leaves 1 free. The shift runs before the Add, so the new
            // enumeration is not shifted itself.
            foreach (Enumeration enumerationObject in m_EnumerationModel.Container.Enumerations.Values
                                                                        .Where(enumerationObject => enumerationObject.Index >= m_Enumeration.Index))
            {
                ++enumerationObject.Index;
            }

            // Init gets the container before the dictionary Add. The Add throws if another
            // enumeration already has the same Name.
            m_Enumeration.Init(m_EnumerationModel.Container);
            m_EnumerationModel.Container.Enumerations.Add(m_Enumeration.Name, m_Enumeration);
        }

        private void RemoveEnumeration()
        {
            m_EnumerationModel.Container.Enumerations.Remove(m_Enumeration.Name);
            // Owner is cleared so the removed enumeration no longer points at the container. The
            // shift runs after Remove, so only the others move: with 0, 1, 2, 3 and 1 removed, 2
            // and 3 become 1 and 2.
            m_Enumeration.Owner = null;

            foreach (Enumeration enumerationObject in m_EnumerationModel.Container.Enumerations.Values
                                                                        .Where(enumerationObject => enumerationObject.Index > m_Enumeration.Index))
            {
                --enumerationObject.Index;
            }
        }
    }
}
