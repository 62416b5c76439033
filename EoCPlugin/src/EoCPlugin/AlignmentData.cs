using System;

namespace EoCPlugin
{
    /// <summary>
    /// An alignment as the alignment editor lists it: its name and the mod that defines it.
    /// </summary>
    public class AlignmentData
    {
        private readonly string m_AlignmentName;
        private readonly Guid m_ModuleId;

        public AlignmentData(string alignmentName, Guid moduleId)
        {
            m_AlignmentName = alignmentName;
            m_ModuleId = moduleId;
        }

        public string AlignmentName
        {
            get { return m_AlignmentName; }
        }

        public Guid ModuleId
        {
            get { return m_ModuleId; }
        }
    }
}
