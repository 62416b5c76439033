using System;

namespace DortaLor
{
    public unsafe partial class PreviewPanelBasic
    {
        /// <summary>
        /// What the preview shows; the tool bar offers the buttons that fit it.
        /// </summary>
        protected EPreviewType m_PreviewType = EPreviewType.ePreviewType_None;

        protected void SetPreviewType(EPreviewType previewType)
        {
            m_PreviewType = previewType;
            UpdateToolbar();
        }

        /// <summary>
        /// The level of detail can be chosen only for a visual.
        /// </summary>
        protected virtual void UpdateToolbar()
        {
            if (m_TSComboBoxLOD != null)
                m_TSComboBoxLOD.Visible = m_PreviewType == EPreviewType.ePreviewType_VisualResource;
        }
    }
}
