/*
 * Event data carrying a single float, the new offset, fixed at construction.
 */
namespace DortaLor
{
    using System;
    
    
    public class OffsetUpdatedEventArgs : EventArgs
    {
        
        public readonly float m_NewOffset;
        
        public OffsetUpdatedEventArgs(float newOffset)
        {
            this.m_NewOffset = newOffset;
        }
    }
}
