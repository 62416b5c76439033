using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Raised when a batch's version control state changes.
    /// </summary>
    public unsafe delegate void VCBatchStatusUpdatedHandler(ls.InstanceBatch* batch);

    /// <summary>
    /// The instances are saved in batches, one file per visual and checkout cell; a batch's file
    /// must be checked out before its instances change.
    /// </summary>
    public partial class MInstanceManager
    {
        /// <summary>
        /// Size of a checkout cell in metres.
        /// </summary>
        public const float CheckoutCellSize = 64.0f;

        private readonly Dictionary<string, IntPtr> m_Batches = new Dictionary<string, IntPtr>();

        public event VCBatchStatusUpdatedHandler VCBatchStatusUpdated;

        public static InstanceBatchIndices GetCellIndices(BelraLor.Vector3 position)
        {
            return new InstanceBatchIndices((int)Math.Floor(position.X / CheckoutCellSize), 0, (int)Math.Floor(position.Z / CheckoutCellSize));
        }

        /// <summary>
        /// The batches of the painted instances, one per visual and cell; a new batch starts
        /// locked.
        /// </summary>
        public unsafe List<IntPtr> GetBatches()
        {
            List<IntPtr> batches = new List<IntPtr>();
            foreach (MInstance instance in m_Instances)
            {
                InstanceBatchIndices cell = GetCellIndices(instance.Position);
                string key = instance.Resource + "|" + cell.X + "|" + cell.Y + "|" + cell.Z;
                IntPtr batch;
                if (!m_Batches.TryGetValue(key, out batch))
                {
                    ls.InstanceBatch* native = (ls.InstanceBatch*)Marshal.AllocHGlobal(sizeof(ls.InstanceBatch));
                    *native = new ls.InstanceBatch();
                    native->mX = cell.X;
                    native->mY = cell.Y;
                    native->mZ = cell.Z;
                    native->mGroupFileId = Guid.NewGuid();
                    native->mLocked = true;
                    batch = (IntPtr)native;
                    m_Batches.Add(key, batch);
                }
                if (!batches.Contains(batch))
                    batches.Add(batch);
            }
            return batches;
        }

        /// <summary>
        /// Checks out the files of every batch in the cell; each batch reports its new state.
        /// </summary>
        public unsafe void VCStartBatchCheckoutForAllGroups(InstanceBatchIndices cell)
        {
            foreach (IntPtr pointer in GetBatches())
            {
                ls.InstanceBatch* batch = (ls.InstanceBatch*)pointer;
                if (batch->mX != cell.X || batch->mY != cell.Y || batch->mZ != cell.Z || !batch->mLocked)
                    continue;
                batch->mLocked = false;
                if (VCBatchStatusUpdated != null)
                    VCBatchStatusUpdated(batch);
            }
        }
    }
}
