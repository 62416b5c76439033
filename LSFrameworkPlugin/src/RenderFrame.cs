/*
 * Base docking window that shows the rendered scene and routes its input to the editor's services.
 * Mouse and key events go to the InteractionModeService whenever that service exists. Mouse move,
 * mouse wheel and paint then call RenderScene. Gaining focus makes this frame the
 * FrameworkPlugin's ActiveFrame. Resizing passes the window handle to the game and updates the
 * camera aspect, and Dispose(true) calls ReleaseFrame before the base disposal.
 */
using EditorFramework.Interfaces;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


using AlnoTix;

namespace DortaLor
{
    public abstract partial class RenderFrame : AlnoTix.DockContent, IFrame
    {
        /// <summary>
        /// Native pointer for this frame's camera controller. It may be null, and RenderFrameResize
        /// then skips the aspect update.
        /// </summary>
        protected internal unsafe ls.CameraController*        m_Camera;
        protected internal Camera m_MCamera;
        protected internal unsafe ls.Scene*                   m_Scene;
        protected internal unsafe ls.EffectsManager*          m_EffectManager;
        protected internal int                                m_FrameID;
        
        private System.ComponentModel.Container components;

        #region IFrame Members
        /// <summary>
        /// Returns the game's main camera from ToolFramework, not m_MCamera.
        /// </summary>
        public virtual AlnoTix.Camera ActiveCamera
        {
            get
            {
                return ToolFramework.Instance.Game.MainCamera;
            }
        }

        public virtual unsafe ls.Scene* Scene
        {
            get
            {
                return m_Scene;
            }
        }

        public virtual Point WindowDimension
        {
            get
            {
                return ToolFramework.Instance.Game.MainWindowDimension;
            }
        }
        #endregion
        
        #region Winforms
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        protected void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RenderFrame
            // 
            this.BackColor = SystemColors.MenuHighlight;
            System.Drawing.Size temp_Size = new System.Drawing.Size(284, 262);
            this.ClientSize = temp_Size;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Name = "RenderFrame";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.RenderFrame_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RenderFrame_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RenderFrameMouseDown);          
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.RenderFrameMouseUp);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.RenderFrameMouseWheel);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RenderFrame_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.RenderFrame_KeyUp);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.RenderFrame_KeyPress);
            this.Resize += new System.EventHandler(RenderFrameResize);
       
            this.ResumeLayout(false);
            this.GotFocus += new System.EventHandler(this.RenderFrame_GotFocus);
            this.ResumeLayout();
        }

        /// <summary>
        /// The frame that last received focus becomes the plugin's ActiveFrame. If no
        /// FrameworkPlugin is found, the previous active frame stays.
        /// </summary>
        protected void RenderFrame_GotFocus(object sender, System.EventArgs e)
        {
            PluginService entry = (PluginService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PluginService));

            FrameworkPlugin p_Plugin = (FrameworkPlugin)entry.GetPlugin(typeof(FrameworkPlugin));
            if (null != p_Plugin)
            {
                p_Plugin.ActiveFrame = this;
            }
        }

        /// <summary>
        /// Acts only when the sender is a Form. The game is resized with the form's handle when a
        /// game exists. The aspect is width divided by height, so 800 by 600 gives 1.333. A height
        /// of zero gives an infinite or NaN ratio, which is passed on unchanged.
        /// </summary>
        protected virtual unsafe void RenderFrameResize(object sender, System.EventArgs e)
        {
            Form otemp_Form = sender as Form;
            
            if (otemp_Form != null )
            {
                if (ToolFramework.Instance.Game != null)
                {
                    IntPtr handle = otemp_Form.Handle;
                    ToolFramework.Instance.Game.Resize(handle);
                }
                if (m_Camera != null)
                {
                    double aspectRatio = (float) otemp_Form.Width;
                    float ratio = (float) (aspectRatio / (float)otemp_Form.Height);
                    m_Camera->SetAspect(ratio);
                }
            }
        }

        /// <summary>
        /// Each input handler looks up InteractionModeService again on every event and does nothing
        /// if the service is absent.
        /// </summary>
        protected virtual void RenderFrameMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InteractionModeService pIMS = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
            if (pIMS != null)
                pIMS.MouseUp(sender, e);
        }

        protected virtual void RenderFrameMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InteractionModeService pIMS = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
            if (pIMS != null)
                pIMS.MouseDown(sender, e);

        }

        /// <summary>
        /// Renders after the wheel is handed on, so the view is redrawn on every wheel step,
        /// whether or not the service existed.
        /// </summary>
        protected virtual void RenderFrameMouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InteractionModeService pIMS = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
            if (pIMS != null)
                pIMS.MouseWheel(sender, e);

            RenderScene();
        }

        /// <summary>
        /// A key press goes to every service: the interaction mode service passes it to the active
        /// mode, and the shortcut service runs the shortcut bound to it (undo, redo, ...).
        /// </summary>
        protected virtual void RenderFrame_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Unlike the other input handlers, this one goes through the service manager instead
            // of looking up InteractionModeService directly.
            ToolFramework.Instance.ServiceManagerInstance.KeyDown(sender, e);
        }

        protected virtual void RenderFrame_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            InteractionModeService pIMS = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
            if (pIMS != null)
                pIMS.KeyUp(sender, e);
        }

        protected virtual void RenderFrame_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            InteractionModeService pIMS = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
            if (pIMS != null)
                pIMS.KeyPress(sender, e);
        }

        protected virtual void RenderFrame_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Render the current scene            
            RenderScene();
        }

        /// <summary>
        /// Redraws on every mouse move, even when no interaction mode service is present.
        /// </summary>
        protected virtual void RenderFrame_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            InteractionModeService pIMS = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
            if (pIMS != null)
                pIMS.MouseMove(sender, e);

            RenderScene();
        }

        /// <summary>
        /// On the disposing path ReleaseFrame runs first, and the finally block still runs
        /// base.Dispose(true) if ReleaseFrame throws. The finalizer path skips ReleaseFrame and
        /// only disposes the base.
        /// </summary>
        protected override void Dispose(bool b)
        {
            if (b)
            {
                try
                {
                    ReleaseFrame();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
        #endregion
    }
}
