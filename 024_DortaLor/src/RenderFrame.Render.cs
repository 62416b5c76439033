using System.Drawing;
using EditorFramework.Interfaces;

namespace DortaLor
{
    public abstract partial class RenderFrame
    {
        System.Windows.Size IFrame.WindowDimension
        {
            get { return new System.Windows.Size(WindowDimension.X, WindowDimension.Y); }
        }

        /// <summary>
        /// Gives the frame's scene back to the engine.
        /// </summary>
        protected virtual unsafe void ReleaseFrame()
        {
            ls.Globals.Frame_Release(m_FrameID);
            m_Scene = null;
            m_Camera = null;
        }

        /// <summary>
        /// Has the engine draw the frame's scene from its camera.
        /// </summary>
        protected virtual unsafe void RenderScene()
        {
            ls.Globals.Scene_Render(m_Scene, m_Camera, m_FrameID);
        }
    }
}
