namespace AlreRio
{
    public partial class MSimpleTextNodeProperties
    {
        /// <summary>
        /// Lets go of the node's native text. Copies of the node share the engine's text buffer,
        /// which the engine keeps, so only this node's reference is dropped.
        /// </summary>
        private unsafe void DisposeNativeString()
        {
            var node = (LSDialogs.SimpleTextNode*)NativeNode;
            if (node != null)
                node->m_Text.u.m_Small.m_raw = null;
        }
    }
}
