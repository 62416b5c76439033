/*
 * Represents one grid cell as a box gizmo in the editor's game render view, shown or hidden
 * through IsVisible and highlighted through IsHovered. Per-group lock flags set through
 * SetBatchVCLocked decide whether the gizmo is interactive. Destroy or Dispose tears down the
 * gizmo.
 */
using System;
using System.Collections.Generic;
using BelraLor;
using AlnoTix;

namespace DortaLor
{
    public class InstanceCheckoutGridCell : IDisposable
    {
        /// <summary>
        /// Keyed by group file ID; each value is the isLocked flag last passed to SetBatchVCLocked,
        /// and a repeated ID overwrites its earlier flag.
        /// </summary>
        private Dictionary<Guid, bool> m_BatchUnlockedStatuses;
        private InstanceBatchIndices m_GridIndices;
        private MSimpleBoxGizmo m_Gizmo;
        private bool m_IsVCLocked;
        private bool m_IsVisible;
        private bool m_IsHovered;

        public unsafe InstanceCheckoutGridCell(InstanceBatchIndices gridIndices)
        {
            m_BatchUnlockedStatuses = new Dictionary<Guid, bool>();
            m_GridIndices = gridIndices;
            m_Gizmo = null;
            m_IsVCLocked = false;
            m_IsVisible = false;
            m_IsHovered = false;

            var view = Module1.GetGameRenderView(Module1.GetEditorApp());
            m_Gizmo = new MSimpleBoxGizmo(view);
            m_Gizmo.Extents = new Vector3(32.0f);
        }

        private void DestroyGizmo()
        {
            m_Gizmo.Destroy();
        }

        public void SetBatchVCLocked(Guid groupFileGuid, bool isLocked)
        {
            m_BatchUnlockedStatuses[groupFileGuid] = isLocked;
            // This is recomputed after every update, so the gizmo is interactive exactly while at
            // least one stored flag is true.
            m_Gizmo.IsInteractive = IsVCLocked;
        }

        public void Destroy()
        {
            m_Gizmo.Destroy();
        }

        public InstanceBatchIndices GridIndices
        {
            get { return m_GridIndices; }
        }

        public bool IsVisible
        {
            get { return m_IsVisible; }
            set 
            {
                if (m_IsVisible != value) 
                {
                    m_IsVisible = value;
                    if (value)
                    {
                        // The cell should be visible and its gizmo should be visible.
                        if (m_Gizmo.Hidden)
                        {
                            m_Gizmo.Show();
                            // The position is set only when a hidden gizmo is shown. Each index
                            // step is 64 units and X and Z are offset by half a step, so indices
                            // (1, 0, 2) give position (96, 0, 160).
                            m_Gizmo.Position = 32.0f * 2.0f * (m_GridIndices.ToVec3() + new Vector3(0.5f, 0.0f, 0.5f));
                        }
                    }
                    else
                    {
                        // The cell should be hidden and its gizmo should be hidden
                        if (!m_Gizmo.Hidden) 
                        {
                            m_Gizmo.Hide();
                        }
                    }
                }
            }
        }

        public bool IsVCLocked
        {
            get 
            {
                // ORs all stored flags together: the result is true when any group's flag is true,
                // and false when none is or no group has been recorded.
                var anyUnlocked = false;
                foreach (bool isLocked in m_BatchUnlockedStatuses.Values)
                {
                    anyUnlocked |= isLocked;
                }
                return anyUnlocked;
            }
        }

        public bool IsHovered
        {
            get { return m_IsHovered; }
            set 
            {
                if (m_IsHovered != value)
                {
                    m_IsHovered = value;
                    // Called only on a real change, so setting the same value twice does not
                    // highlight the gizmo again.
                    m_Gizmo.HighlightAxis(EGizmoAxis.GIZMO_AXIS_ALL, value);
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DestroyGizmo();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
