using System.Windows.Forms;
using AlnoTix;

namespace Glasses
{
    /// <summary>
    /// The level view: a render frame over the game's main scene, the document of the main dock
    /// panel. Its viewport panel fills it and shows the scene; the viewport's mouse, keys and focus
    /// go to the frame's handlers as the frame's own, so the interaction modes that listen to the
    /// render form get them.
    /// </summary>
    public class LevelView : DortaLor.RenderFrame
    {
        private readonly ViewportPanel m_Viewport = new ViewportPanel();

        public LevelView()
            : base(true, "LevelView")
        {
            Text = "Level";
            CloseButton = false;
            CloseButtonVisible = false;

            m_Viewport.Dock = DockStyle.Fill;
            m_Viewport.MouseDown += (sender, e) => RenderFrameMouseDown(this, e);
            m_Viewport.MouseUp += (sender, e) => RenderFrameMouseUp(this, e);
            m_Viewport.MouseMove += (sender, e) => RenderFrame_MouseMove(this, e);
            m_Viewport.MouseWheel += (sender, e) => RenderFrameMouseWheel(this, e);
            m_Viewport.KeyDown += (sender, e) => RenderFrame_KeyDown(this, e);
            m_Viewport.KeyUp += (sender, e) => RenderFrame_KeyUp(this, e);
            m_Viewport.KeyPress += (sender, e) => RenderFrame_KeyPress(this, e);
            m_Viewport.Paint += (sender, e) => RenderFrame_Paint(this, e);
            m_Viewport.GotFocus += (sender, e) => RenderFrame_GotFocus(this, e);
            Controls.Add(m_Viewport);
        }

        /// <summary>
        /// In the level view a press and a release go to every service, as its keys do: the
        /// interaction mode service passes them to the active mode, and the right-click service
        /// opens the object menu for a right click.
        /// </summary>
        protected override void RenderFrameMouseDown(object sender, MouseEventArgs e)
        {
            ToolFramework.Instance.ServiceManagerInstance.MouseDown(sender, e);
        }

        protected override void RenderFrameMouseUp(object sender, MouseEventArgs e)
        {
            ToolFramework.Instance.ServiceManagerInstance.MouseUp(sender, e);
        }

        /// <summary>
        /// The panel the scene is shown in (ToolFramework.Viewport).
        /// </summary>
        public ViewportPanel Viewport
        {
            get { return m_Viewport; }
        }
    }
}
