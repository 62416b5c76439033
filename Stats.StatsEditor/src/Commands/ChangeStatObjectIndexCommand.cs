/*
 * Sets a StatObject's position as an undoable command. The previous Index is kept and the new
 * value is written to both Index and VisibleIndex. Do, Undo and Redo all go through ChangeIndex,
 * which trades the stored value with the object's current Index.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using Stats.StatsDataModel.Stats.Object;
    using UiLibrary.Commands;

    /// <summary>
    /// Команда для изменения порядкового номера стата
    /// </summary>
    public class ChangeStatObjectIndexCommand : Command
    {
        private readonly StatObject m_StatObject;

        private uint m_Index;

        /// <summary>
        /// index is unsigned, so a negative position cannot be passed.
        /// </summary>
        public ChangeStatObjectIndexCommand(StatObject statObject, uint index)
            : base($"Change statobject \"{statObject.Name}\" position")
        {
            if (null == statObject)
            {
                throw new ArgumentNullException("statObject");
            }

            m_StatObject = statObject;
            m_Index = index;
        }

        public override void Do()
        {
            base.Do();
            ChangeIndex();
        }

        public override void Undo()
        {
            ChangeIndex();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            ChangeIndex();
        }

        /// <summary>
        /// Only the previous Index is remembered, so Undo writes that value into both Index and
        /// VisibleIndex. Example: Index 4, VisibleIndex 6, command holding 1; Do sets both to 1,
        /// and Undo sets both to 4.
        /// </summary>
        public void ChangeIndex()
        {
            var oldValue = m_Index;
            m_Index = m_StatObject.Index;
            ChangeStatObjectIndexes(oldValue);
        }

        /// <summary>
        /// Every call writes the same value to both indexes.
        /// </summary>
        private void ChangeStatObjectIndexes(uint index)
        {
            m_StatObject.Index = index;
            m_StatObject.VisibleIndex = index;
        }
    }
}
