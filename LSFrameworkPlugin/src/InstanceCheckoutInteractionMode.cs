/*
 * Lets the user start version-control checkouts by clicking cells of an instance checkout grid.
 * Activate rebuilds and shows the grid and subscribes to batch status updates. Deactivate hides
 * and resets the grid, unsubscribes, and makes the instance panel disable this mode. While the
 * mode is active, each status update refreshes the matching cell and clears the hover if that cell
 * is no longer locked. InstanceGroupCheckoutTask gathers group file IDs and hands the whole list
 * to its completion handlers.
 */
using System;
using System.Collections.Generic;
using BelraLor;
using AlnoTix;
using FreeImageAPI;

namespace DortaLor
{
    public partial class InstanceCheckoutInteractionMode : LookInteractionMode, IDisposable
    {

        /// <summary>
        /// One grid is created per mode and reused across activations; Activate and Deactivate only
        /// update, show, hide and reset it.
        /// </summary>
        public InstanceCheckoutInteractionMode(object senderToListenTo) : base(senderToListenTo)
        {
            m_InstanceCheckoutGrid = new InstanceCheckoutGrid();
            m_HoveredCell = null;
            return;
        }

        /// <summary>
        /// A checkout starts only when a cell is hovered, and it covers all groups at that cell's
        /// grid indices. Base mouse handling runs either way.
        /// </summary>
        override public void MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InstanceCheckoutGridCell cell = m_HoveredCell;
            if (cell != null)
            {
                MInstanceManager.Instance.VCStartBatchCheckoutForAllGroups(cell.GridIndices);
            }
            base.MouseDown(sender, e);
        }

        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        unsafe public override bool Activate()
        {
            m_InstanceCheckoutGrid.UpdateGrid();
            m_InstanceCheckoutGrid.ShowGrid = true;
            MInstanceManager.Instance.VCBatchStatusUpdated += new VCBatchStatusUpdatedHandler(OnVCBatchStatusUpdated);
            return (base.Activate());
        }

        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        unsafe public override bool Deactivate()
        {
            m_InstanceCheckoutGrid.ShowGrid = false;
            m_InstanceCheckoutGrid.ResetGrid();
            MInstanceManager.Instance.VCBatchStatusUpdated -= new VCBatchStatusUpdatedHandler(OnVCBatchStatusUpdated);
            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (panelService != null)
            {
                InstancePanel instancePanel = panelService.GetPanel<InstancePanel>();
                if (instancePanel != null)
                {
                    instancePanel.DisableInteractionModeNoNotify(this);
                }
            }
            return (base.Deactivate());
        }

        public void Destroy()
        {
        }
        public override string ToolTip
        {
            get
            {
                return "Checkout Batches";
            }
        }
        /// <summary>
        /// Updates that arrive while the mode is inactive are ignored. UpdateGrid returns the cell
        /// for the batch. If that cell is the hovered one and is no longer VC-locked, the hover is
        /// cleared so a click does not target it again.
        /// </summary>
        unsafe protected void OnVCBatchStatusUpdated(ls.InstanceBatch* batch)
        {
            if (IsActive)
            {
                InstanceCheckoutGridCell cell = m_InstanceCheckoutGrid.UpdateGrid(batch);
                if (cell == m_HoveredCell && !(cell.IsVCLocked))
                {
                    m_HoveredCell.IsHovered = false;
                    m_HoveredCell = null;
                }
            }

        }

        protected InstanceCheckoutGrid m_InstanceCheckoutGrid;
        protected InstanceCheckoutGridCell m_HoveredCell;

        #region IDisposable 멤버

        /// <summary>
        /// Releases nothing; Dispose still suppresses finalization.
        /// </summary>
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
        }
        override sealed public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }        
        #endregion
    }

    /// <summary>
    /// Collects group file IDs and passes the whole list to the completion handlers when
    /// FinishCheckout runs.
    /// </summary>
    public class InstanceGroupCheckoutTask
    {
        event InstanceGroupCheckoutTaskCompletedHandler OnComplete;
        List<System.Guid> m_GroupFileIDs;
        bool m_Running;
        public InstanceGroupCheckoutTask(InstanceGroupCheckoutTaskCompletedHandler onComplete)
        {
            m_Running = false;
            m_GroupFileIDs = new List<System.Guid>();
            OnComplete += onComplete;
        }

        /// <summary>
        /// Duplicates are kept, and IDs stay in the order they were added.
        /// </summary>
        public void AddGroup(System.Guid groupFileID) 
        {
            m_GroupFileIDs.Add(groupFileID);         
        }

        /// <summary>
        /// The event is copied to a local before the null check, so a handler removed after the
        /// check cannot leave a null delegate to be invoked.
        /// </summary>
        protected void FinishCheckout(StatusRefreshedEventArgs args)
        {
            m_Running = false;
            InstanceGroupCheckoutTaskCompletedHandler instanceGroupCheckoutTaskCompletedHandler = OnComplete;
            if (instanceGroupCheckoutTaskCompletedHandler != null)
            {
                instanceGroupCheckoutTaskCompletedHandler(this, m_GroupFileIDs);
            }
        }
    }
}
