using System;

namespace AlreRio
{
    /// <summary>The row of a search result that was double-clicked.</summary>
    public class MSearchResultArgs : EventArgs
    {
        private readonly string[] m_Result;

        public MSearchResultArgs(string[] result)
        {
            m_Result = result;
        }

        public string[] Result
        {
            get { return m_Result; }
        }
    }
}
