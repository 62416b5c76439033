/*
 * Removes an EnumerationItem from an Enumeration's item list as an undoable command, keeping the
 * items' Index values dense. Removal takes the item out by reference, clears its Owner and lowers
 * the Index of every later item by one. Adding it back raises the Index of every item at or after
 * the removed position, re-initialises the item against the items collection and appends it to the
 * list. Do and Redo remove, and Undo adds.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using System.Linq;
    using Stats.StatsDataModel.Stats.Types.Enumeration;
    using UiLibrary.Commands;

    /// <summary>
    /// Удаляет элемент перечисления
    /// </summary>
    internal class RemoveEnumerationItemCommand : Command
    {
        private Enumeration m_Enumeration;
        private EnumerationItem m_EnumerationItem;

        /// <summary>
        /// Both arguments must be non-null.
        /// </summary>
        public RemoveEnumerationItemCommand(Enumeration enumeration, EnumerationItem enumerationItem)
            : base($"Remove enumeration item with id {enumerationItem.Id}")
        {
            if (null == enumeration)
            {
                throw new ArgumentNullException("enumeration");
            }

            if (null == enumerationItem)
            {
                throw new ArgumentNullException("enumerationItem");
            }

            m_Enumeration = enumeration;
            m_EnumerationItem = enumerationItem;
        }

        public override void Do()
        {
            base.Do();
            RemoveEnumerationItem();
        }

        /// <summary>
        /// The item is restored before base.Undo runs.
        /// </summary>
        public override void Undo()
        {
            AddEnumerationItem();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            RemoveEnumerationItem();
        }

        /// <summary>
        /// The Index is restored, but the item is appended at the end of the list, so list order
        /// may differ from Index order. Example: with items at 0, 1 and 2, removing 1 turns 2 into
        /// 1; on Undo that item becomes 2 and the removed one returns with Index 1.
        /// </summary>
        private void AddEnumerationItem()
        {
            foreach (
                var enumerationItem in
                    m_Enumeration.Items.Items.Where(
                        enumerationItem => enumerationItem.Index >= m_EnumerationItem.Index))
            {
                enumerationItem.Index++;
            }

            // Init receives the owning collection before the item is appended, pairing with the
            // Owner reset in RemoveEnumerationItem.
            m_EnumerationItem.Init(m_Enumeration.Items);
            m_Enumeration.Items.Items.Add(m_EnumerationItem);
        }

        private void RemoveEnumerationItem()
        {
            // Remove works by reference, so it takes out this exact item.
            m_Enumeration.Items.Items.Remove(m_EnumerationItem);
            m_EnumerationItem.Owner = null;

            // The strict greater-than moves only the items after the removed one, each down by
            // one.
            foreach (
                var enumerationItem in
                    m_Enumeration.Items.Items.Where(
                        enumerationItem => enumerationItem.Index > m_EnumerationItem.Index))
            {
                enumerationItem.Index--;
            }
        }
    }
}
