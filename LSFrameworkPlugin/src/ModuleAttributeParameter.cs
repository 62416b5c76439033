/*
 * Gives a view of one channel of a parent attribute, chosen by index. Name and Value read and
 * write through the parent on every access. Only the selection flag is stored here.
 */
namespace DortaLor
{
    /// <summary>
    /// One parameter (channel) of an exposed module attribute.
    /// </summary>
    public class ModuleAttributeParameter
    {
        private readonly ModuleAttribute m_Parent;
        private readonly int m_Index;

        /// <summary>
        /// The index is not checked here. The parent's methods receive it unchanged.
        /// </summary>
        internal ModuleAttributeParameter(ModuleAttribute parent, int index)
        {
            m_Parent = parent;
            m_Index = index;
        }

        public ModuleAttribute Parent
        {
            get { return m_Parent; }
        }

        public string Name
        {
            get { return m_Parent.GetParameterName(m_Index); }
        }

        public bool IsSelected { get; set; }

        public float Value
        {
            get { return m_Parent.GetParameterValue(m_Index); }
            set { m_Parent.SetParameterValue(m_Index, value); }
        }
    }
}
