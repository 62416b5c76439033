using System;
using System.Drawing;
using System.Windows.Forms;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// A render frame that previews the selected resources: a tool strip, a grid, and a camera
    /// orbiting the shown object at m_CameraOffset.
    /// </summary>
    public unsafe partial class PreviewPanel : RenderFrame
    {
        protected ToolStrip m_ToolStrip;
        protected Point m_PreviousMouseLocation = Point.Empty;
        protected Vector3 m_CameraOffset = new Vector3(0, 0, -1.0f);
        private bool m_GridVisualEnabled = true;
        private SelectionSet m_Selection;

        public PreviewPanel()
        {
            m_ToolStrip = new ToolStrip();
            Controls.Add(m_ToolStrip);
            InitializePanel();
        }

        public ToolStrip ToolStrip
        {
            get { return m_ToolStrip; }
        }

        /// <summary>
        /// Draws the preview once more after the time has advanced.
        /// </summary>
        public virtual void Update(float deltaTime)
        {
            RenderScene();
        }

        /// <summary>
        /// Adds the panel's own buttons to the tool strip.
        /// </summary>
        protected virtual void InitializePanel()
        {
        }

        /// <summary>
        /// Takes the previewed objects out of the scene.
        /// </summary>
        public virtual void ClearScene()
        {
            m_Selection = null;
        }

        /// <summary>
        /// Shows the objects of the selection.
        /// </summary>
        public virtual void ChangeSelection(SelectionSet selection)
        {
            ClearScene();
            m_Selection = selection;
        }

        public SelectionSet Selection
        {
            get { return m_Selection; }
        }

        public bool IsGridVisualEnabled()
        {
            return m_GridVisualEnabled;
        }

        public void ToggleGridVisual(bool enabled)
        {
            m_GridVisualEnabled = enabled;
        }

        /// <summary>
        /// Puts the camera back in front of the shown object.
        /// </summary>
        public void ResetCamera()
        {
            m_CameraOffset = new Vector3(0, 0, -1.0f);
        }
    }
}
