/*
 * Describes the "Greeting" node type to the dialog editor. Such nodes have outputs but no inputs.
 * CreateInstance builds a node from an MDialogNode and MGreetingNodeProperties, and
 * DestroyInstance disposes the node.
 */
namespace AlreRio
{
    using VisualHint.SmartPropertyGrid;

    public class MGreetingNodeConstructionInfo : IDialogNodeConstructionInfo
    {
        public override string GetName()
        {
            return "Greeting";
        }

        public override bool HasInputs()
        {
            return false;
        }

        public override bool HasOutputs()
        {
            return true;
        }

        /// <summary>
        /// The node is named after GetName, and this info object is passed to the builder with the
        /// serialized-state flag.
        /// </summary>
        public override MDialogNode CreateInstance(IDialog parentDialog, bool loadedFromSerializedState)
        {
            return DialogNodeBuilder.Build(new MDialogNode(GetName()), new MGreetingNodeProperties((MDialog)parentDialog, loadedFromSerializedState), this, loadedFromSerializedState);
        }

        public override void DestroyInstance(MDialogNode node)
        {
            // A null node is ignored.
            if (node != null)
            {
                node.Dispose();
            }
        }
    }
}
