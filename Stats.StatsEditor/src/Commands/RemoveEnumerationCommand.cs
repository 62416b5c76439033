/*
 * Removes an Enumeration from an EnumerationModel's container as an undoable command. The
 * container is keyed by enumeration name, and every enumeration carries an Index that is kept
 * dense. Removal takes the entry out, clears its Owner and closes the gap by lowering every higher
 * Index. Adding it back first opens a gap at the removed Index, then re-initialises the
 * enumeration against the container and re-inserts it under its name. Do and Redo remove, and Undo
 * adds.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using System.Linq;
    using Stats.StatsDataModel.Stats.Types.Enumeration;
    using UiLibrary.Commands;

    /// <summary>
    /// Команда для удаления перечисления
    /// </summary>
    internal class RemoveEnumerationCommand : Command
    {
        #region Constants and fields

        /// <summary>
        /// Основная модель данных перечислений
        /// </summary>
        private readonly EnumerationModel m_EnumerationModel;

        /// <summary>
        /// Удаляемое перечисление
        /// </summary>
        private readonly Enumeration m_Enumeration;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Both arguments must be non-null.
        /// </summary>
        public RemoveEnumerationCommand(EnumerationModel enumerationModel, Enumeration enumeration)
            : base($"Remove {enumeration.Name}")
        {
            if (null == enumerationModel)
            {
                throw new ArgumentNullException("enumerationModel");
            }

            if (null == enumeration)
            {
                throw new ArgumentNullException("enumeration");
            }

            m_EnumerationModel = enumerationModel;
            m_Enumeration = enumeration;
        }

        #endregion

        #region Public Methods and Operators

        public override void Do()
        {
            base.Do();
            RemoveEnumeration();
        }

        /// <summary>
        /// The enumeration goes back into the container before base.Undo runs.
        /// </summary>
        public override void Undo()
        {
            AddEnumeration();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            RemoveEnumeration();
        }
        #endregion

        #region Private methods

        /// <summary>
        /// The enumeration's own Index is left unchanged while it is out of the container. Example:
        /// with indexes 0, 1 and 2, removing 1 turns 2 into 1; on Undo the entry at 1 moves to 2
        /// and the removed one returns at 1.
        /// </summary>
        private void AddEnumeration()
        {
            foreach (var enumerationObject in
                m_EnumerationModel.Container.Enumerations.Values.Where(
                    enumerationObject => enumerationObject.Index >= m_Enumeration.Index))
            {
                enumerationObject.Index++;
            }

            // Init receives the container before the enumeration is inserted; the swap clears
            // Owner, and this call re-establishes the enumeration's link to its container.
            m_Enumeration.Init(m_EnumerationModel.Container);
            m_EnumerationModel.Container.Enumerations.Add(m_Enumeration.Name, m_Enumeration);
        }

        private void RemoveEnumeration()
        {
            // The entry is removed by name, so the name must still match the key it was stored
            // under.
            m_EnumerationModel.Container.Enumerations.Remove(m_Enumeration.Name);
            m_Enumeration.Owner = null;

            // The shift uses a strict greater-than, so only entries after the removed one move
            // down, each by one.
            foreach (var enumerationObject in
                m_EnumerationModel.Container.Enumerations.Values.Where(
                    enumerationObject => enumerationObject.Index > m_Enumeration.Index))
            {
                enumerationObject.Index--;
            }
        }

        #endregion
    }
}
