using System.Drawing;
using EditorFramework.Interfaces;

namespace DortaLor
{
    public abstract partial class RenderFrame
    {
        /// <summary>
        /// A frame over its own empty preview scene.
        /// </summary>
        protected RenderFrame()
            : this(false, "RenderFrame")
        {
        }

        /// <summary>
        /// Creates the frame's scene and camera through the engine: mainScene true shows the
        /// game's main scene, false an own preview scene; name is the panel's name.
        /// </summary>
        protected unsafe RenderFrame(bool mainScene, string name)
        {
            InitializeComponent();
            if (!string.IsNullOrEmpty(name))
                Name = name;
            ls.Scene* scene;
            ls.CameraController* camera;
            m_FrameID = ls.Globals.Frame_Create(mainScene, name, out scene, out camera);
            m_Scene = scene;
            m_Camera = camera;
        }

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
