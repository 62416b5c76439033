namespace AlnoTix
{
    /// <summary>
    /// Interface declaring a undoable operation.
    /// </summary>
    public abstract class IOperation
    {
        /// <summary>
        /// The object this operation acts on; set by whoever records the operation.
        /// </summary>
        protected ISelectable m_Owner;
        public abstract void Undo();

        public abstract void Redo();

        public abstract void Finish();

        /// <summary>
        /// Used by Command.GetOperation and RemoveOperation to find this operation by exact match.
        /// </summary>
        public abstract string Identifier { get; }

        /// <summary>
        /// Operations that hold engine data release it here.
        /// </summary>
        public virtual void Dispose()
        {
        }

        public ISelectable Owner
        {
            get => this.m_Owner;
            set => this.m_Owner = value;
        }
    }
}
