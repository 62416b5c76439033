namespace AlreRio
{
    using System.Windows.Forms;

    /// <summary>
    /// Command that handles changes to node properties within a IDialog
    /// </summary>
    public class MPropertyChangeCommand : MCommand
    {
        /// <summary>
        /// The node is held by its ID rather than by reference, so undo and redo look it up again
        /// each time and still work after the node object has been replaced.
        /// </summary>
        protected IDialog m_Dialog;
        protected string m_NodeID;
        protected string m_Property;
        protected object m_OldVal;
        protected object m_NewVal;

        /// <summary>
        /// Ctor of PropertyChangeCommand
        /// </summary>
        public MPropertyChangeCommand(IDialog diag, string nodeID, string prop, object oldVal, object newVal)
        {
            m_Dialog = diag;
            m_NodeID = nodeID;
            m_Property = prop;
            m_OldVal = oldVal;
            m_NewVal = newVal;
        }

        /// <summary>
        /// Undo 
        /// </summary>
        public virtual void UndoCommand()
        {
            // With no dialog or no matching node, undo does nothing and throws nothing.
            if (m_Dialog != null)
            {
                // get the node
                MDialogNode node = m_Dialog.GetNodeByUUID(m_NodeID);
                if (node != null)
                {
                    // set the property
                    node.SetPropertyValue(m_Property, m_OldVal);

                    // update views
                    Form parentForm = node.ParentGraph.FindParentForm();
                    // Invalidate(true) repaints child controls too, so every view of the node
                    // shows the restored value.
                    if (parentForm != null) parentForm.Invalidate(true);
                }
            }
        }

        /// <summary>
        /// Do/redo
        /// </summary>
        public virtual void RedoCommand()
        {
            // Does the same lookup as undo, but applies the new value; it is also used for the
            // first execution.
            if (m_Dialog != null)
            {
                // get the node
                MDialogNode node = m_Dialog.GetNodeByUUID(m_NodeID);
                if (node != null)
                {
                    // set the property
                    node.SetPropertyValue(m_Property, m_NewVal);

                    // update views
                    Form parentForm = node.ParentGraph.FindParentForm();
                    if (parentForm != null) parentForm.Invalidate(true);
                }
            }
        }

        /// <summary>
        /// Command box destruction
        /// </summary>
        public virtual void Cleanup()
        {
        }
    }
}
