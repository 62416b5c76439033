/*
 * Tracks a set of group file IDs for one grid cell of instance batches, plus a count of running
 * checkouts. When FinishCheckout brings that count to zero or below, the handler given to the
 * constructor receives the cell indices and every added group ID.
 */
using System;
using System.Collections.Generic;
using AlnoTix;

namespace DortaLor
{
    public class InstanceBatchCheckoutTask
    {
        private int m_RunningTaskCount;
        private InstanceBatchIndices m_GridIndices;
        private List<Guid> m_AllGroupFileIDs;
        private List<Guid> m_QueuedGroupFileIDs;

        public InstanceBatchCheckoutTask(InstanceBatchIndices gridIndices, InstanceBatchCheckoutTaskCompletedHandler onComplete)
        {
            m_RunningTaskCount = 0;
            m_GridIndices = gridIndices;
            m_AllGroupFileIDs = new List<Guid>();
            m_QueuedGroupFileIDs = new List<Guid>();
            OnComplete += onComplete;
        }

        public void AddGroup(Guid groupFileID)
        {
            m_AllGroupFileIDs.Add(groupFileID);
            m_QueuedGroupFileIDs.Add(groupFileID);
        }

        public bool HasGroup(Guid groupFileID)
        {
            return m_AllGroupFileIDs.Contains(groupFileID);
        }

        public bool IsRunning
        {
            get { return (m_RunningTaskCount > 0); }
        }

        protected void FinishCheckout(StatusRefreshedEventArgs args)
        {
            // The count is decremented before the test, so with one running checkout it goes from
            // 1 to 0 and the completion event fires; a count already at 0 goes to -1 and the event
            // still fires.
            if (--m_RunningTaskCount <= 0)
            {
                var evt = OnComplete;
                if (evt != null)
                {
                    evt(this, m_GridIndices, m_AllGroupFileIDs);
                }
            }
        }

        private event InstanceBatchCheckoutTaskCompletedHandler OnComplete;
    }
}
