/*
 * Describes Pop nodes to the dialog editor: the name "Pop", an input but no outputs, and the
 * creation and disposal of MPopNode instances.
 */
using System.Runtime.InteropServices;
using AlreRio;

namespace EoCPlugin
{
    /// <summary>
    /// Describes the "Pop" node type to the dialog editor: it has a parent and no children.
    /// </summary>
    public class MPopNodeConstructionInfo : IDialogNodeConstructionInfo
    {
        public override string GetName()
        {
            return "Pop";
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool HasInputs()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool HasOutputs()
        {
            return false;
        }

        public override MDialogNode CreateInstance(IDialog parentDialog, [MarshalAs(UnmanagedType.U1)] bool loadedFromSerializedState)
        {
            // parentDialog must be an MDialog, because any other IDialog makes the cast throw
            // InvalidCastException; loadedFromSerializedState is passed on unchanged.
            return new MPopNode((MDialog)parentDialog, "Pop", loadedFromSerializedState);
        }

        public override void DestroyInstance(MDialogNode node)
        {
            // A null node is ignored.
            if (node != null)
                node.Dispose();
        }

        public override string ToString()
        {
            return "Pop";
        }
    }
}
