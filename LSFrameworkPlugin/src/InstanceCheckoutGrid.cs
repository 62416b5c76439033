using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// The cells of the level the instance checkout works on.
    /// </summary>
    public class InstanceCheckoutGrid
    {
        private readonly Dictionary<InstanceBatchIndices, InstanceCheckoutGridCell> m_Cells = new Dictionary<InstanceBatchIndices, InstanceCheckoutGridCell>();
        private bool m_ShowGrid;

        /// <summary>
        /// Shows or hides the cells' boxes.
        /// </summary>
        public bool ShowGrid
        {
            get { return m_ShowGrid; }
            set
            {
                m_ShowGrid = value;
                foreach (InstanceCheckoutGridCell cell in m_Cells.Values)
                    cell.IsVisible = value;
            }
        }

        public ICollection<InstanceCheckoutGridCell> Cells
        {
            get { return m_Cells.Values; }
        }

        /// <summary>
        /// Makes a cell for every cell that holds batches, with their lock states.
        /// </summary>
        public unsafe void UpdateGrid()
        {
            foreach (IntPtr batch in MInstanceManager.Instance.GetBatches())
                UpdateGrid((ls.InstanceBatch*)batch);
        }

        /// <summary>
        /// Takes over the batch's lock state into its cell; returns the cell.
        /// </summary>
        public unsafe InstanceCheckoutGridCell UpdateGrid(ls.InstanceBatch* batch)
        {
            InstanceBatchIndices indices = new InstanceBatchIndices(batch->mX, batch->mY, batch->mZ);
            InstanceCheckoutGridCell cell;
            if (!m_Cells.TryGetValue(indices, out cell))
            {
                cell = new InstanceCheckoutGridCell(indices);
                cell.IsVisible = m_ShowGrid;
                m_Cells.Add(indices, cell);
            }
            cell.SetBatchVCLocked(batch->mGroupFileId, batch->mLocked);
            return cell;
        }

        /// <summary>
        /// Removes every cell.
        /// </summary>
        public void ResetGrid()
        {
            foreach (InstanceCheckoutGridCell cell in m_Cells.Values)
                cell.Dispose();
            m_Cells.Clear();
        }
    }
}
