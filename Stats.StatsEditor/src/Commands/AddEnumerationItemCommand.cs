/*
 * Inserts an EnumerationItem into an Enumeration's item list as an undoable command, keeping item
 * Index values in a gapless order. Do and Redo add after the base step, and Undo removes before
 * it. On add, items at or after the new item's Index move up by one. On remove, items after it
 * move down by one.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using System.Linq;
    using StatsDataModel.Stats.Types.Enumeration;
    using UiLibrary.Commands;

    internal class AddEnumerationItemCommand : Command
    {
        private EnumerationItem m_EnumerationItem;
        private Enumeration m_Enumeration;

        public AddEnumerationItemCommand(Enumeration enumeration, EnumerationItem enumerationItem)
            : base("Add enumeration item")
        {
            if (enumeration == null)
            {
                throw new ArgumentNullException(nameof(enumeration));
            }
            if (enumerationItem == null)
            {
                throw new ArgumentNullException(nameof(enumerationItem));
            }

            m_Enumeration = enumeration;
            m_EnumerationItem = enumerationItem;
        }

        public override void Do()
        {
            base.Do();
            AddEnumerationItem();
        }

        public override void Undo()
        {
            RemoveEnumerationItem();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            AddEnumerationItem();
        }

        private void AddEnumerationItem()
        {
            // The shift runs before the item joins the list, so the new item keeps its own Index.
            // For example, with items 0 and 1 and a new item at 0, the old items become 1 and 2.
            foreach (EnumerationItem enumerationItem in m_Enumeration.Items.Items
                                                                    .Where(enumerationItem => enumerationItem.Index >= m_EnumerationItem.Index))
            {
                ++enumerationItem.Index;
            }

            // Init gets the Items owner before the item is appended. The list is not re-sorted
            // here, so only the Index values say where the item sits.
            m_EnumerationItem.Init(m_Enumeration.Items);
            m_Enumeration.Items.Items.Add(m_EnumerationItem);
        }

        private void RemoveEnumerationItem()
        {
            m_Enumeration.Items.Items.Remove(m_EnumerationItem);
            // Owner is cleared after removal so the item is detached. The shift below only touches
            // items above the removed Index.
            m_EnumerationItem.Owner = null;

            foreach (EnumerationItem enumerationItem in m_Enumeration.Items.Items
                                                                    .Where(enumerationItem => enumerationItem.Index > m_EnumerationItem.Index))
            {
                --enumerationItem.Index;
            }
        }
    }
}
