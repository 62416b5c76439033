/*
 * Wraps an MFlagListPanel so that its FlagType string becomes this object's text.
 */
namespace k
{
    class MFlagListContainer
    {
        public AlreRio.MFlagListPanel m_Panel;
        /// <summary>
        /// 鉤顯示在列表上的文字
        /// </summary>
        public override string ToString()
        {
            // Throws NullReferenceException if m_Panel was never assigned.
            return m_Panel.FlagType;
        }
    }
}
