namespace AlreRio
{
    /// <summary>
    /// Command that handles changes to the properties of a IDialog
    /// </summary>
    public class MDialogPropertyCommand : MCommand
    {
        /// <summary>
        /// Unlike the node command, this keeps a direct reference and performs no null check, so
        /// the dialog must outlive the command.
        /// </summary>
        private IDialog m_Dialog;
        private object m_OldVal;
        private object m_NewVal;
        private string m_Property;

        /// <summary>
        /// Ctor of DialogPropertyCommand
        /// </summary>
        public MDialogPropertyCommand(IDialog dialog, string propName, object oldVal, object newVal)
        {
            m_Dialog = dialog;
            m_OldVal = oldVal;
            m_NewVal = newVal;
            m_Property = propName;
        }

        /// <summary>
        /// Undo 
        /// </summary>
        public virtual void UndoCommand()
        {
            // Sets the old value back but triggers no repaint here, unlike the node command.
            m_Dialog.SetProperty(m_Property, m_OldVal);
        }

        /// <summary>
        /// Do/redo
        /// </summary>
        public virtual void RedoCommand()
        {
            // Also used for the first execution, not only for redo.
            m_Dialog.SetProperty(m_Property, m_NewVal);
        }

        /// <summary>
        /// Command box destruction
        /// </summary>
        public virtual void Cleanup()
        {
        }
    }
}
