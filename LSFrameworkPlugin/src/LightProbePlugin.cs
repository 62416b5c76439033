/*
 * Hosts the light-probe tools inside the editor. Init caches the shared light-probe manager and a
 * progress bar. Start adds a toolbar button and a hidden docked panel and registers the plugin
 * with the tick service, and Stop unregisters it. Each tick, Update asks the manager to render
 * dirty probes. While a render started through OnRenderStarted is running, Update also turns the
 * graphics layer's count of remaining cubemaps into bounce and probe progress. Level events go on
 * to the panel, and the manager is cleared when the game exits or a level unloads.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Media;

using BelraLor;
using BelraLor.Commands;
using EditorFramework.MVVM.ViewModels;
using ls;

namespace DortaLor
{
    using DortaLor;
    using AlnoTix;

    public class LightProbePlugin : IPlugin, IUpdateable
    {
        /// <summary>
        /// Shared manager singleton, cached in Init. RegisterPanel hands it to the panel, so Init
        /// has to run before Start.
        /// </summary>
        private MLightProbeManager m_LightProbeManager;

        /// <summary>
        /// Render totals set by OnRenderStarted. Both stay 0 outside a render, which keeps Update
        /// from computing progress or dividing by zero.
        /// </summary>
        private int m_NumBounces;
        private int m_NumLightProbesToRender;

        private LightProbeRenderProgressBar m_ProgressBar;

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Init()
        {
            m_LightProbeManager = MLightProbeManager.Instance;

            m_NumBounces = 0;
            m_NumLightProbesToRender = 0;
            m_ProgressBar = new LightProbeRenderProgressBar();

            return true;
        }
        
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Start()
        {
            RegisterPanel();

            // Registering here makes the tick service call Update every frame; Stop removes the
            // plugin again with the same service.
            TickService pTicker = ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>();
            if (null != pTicker)
                pTicker.AddUpdateableObject(this);

            return true;
        }
        
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Stop()
        {
            TickService pTicker = ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>();
            if (null != pTicker)
                pTicker.RemoveUpdateableObject(this);

            return true;
        }
        
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            return false;
        }
        
        public override void OnGameExits(object sender, EventArgs e)
        {
            m_LightProbeManager.Clear(true);
        }

        public override void OnLevelStarted(object sender, EventArgs e)
        {
            PanelService pPanelSvc = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (null != pPanelSvc)
            {
                LightProbePanel pPanel = pPanelSvc.GetPanel<LightProbePanel>();
                if (null != pPanel)
                {
                    pPanel.Engine_OnStarted(sender, e);                    
                }
            }
        }
        
        public override void OnLevelUnloaded(object sender, EventArgs e)
        {
            PanelService pPanelSvc = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (null != pPanelSvc)
            {
                LightProbePanel pPanel = pPanelSvc.GetPanel<LightProbePanel>();
                if (null != pPanel)
                {
                    pPanel.Engine_OnUnloaded(sender, e);
                }
            }

            // The panel handles the unload first, and only then is the manager emptied.
            m_LightProbeManager.Clear(true);
        }

        public override void OnLevelTemplateLoaded(object sender, EventArgs e)
        {
            PanelService pPanelSvc = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (null != pPanelSvc)
            {
                LightProbePanel pPanel = pPanelSvc.GetPanel<LightProbePanel>();
                if (null != pPanel)
                {
                    pPanel.OnLevelTemplateLoaded(sender, e);                    
                }
            }
        }

        public void RegisterPanel()
        {
            // ToolButton
            ToolButtonViewModel pLightProbePanelViewModel = new ToolButtonViewModel();

            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            System.Resources.ResourceManager iconManager = new System.Resources.ResourceManager("LSFrameworkPlugin.Icons", executingAssembly);
            
            // If the resource is missing or is not an Image, the as-cast yields null and the
            // button gets no image.
            pLightProbePanelViewModel.SetImageSource(iconManager.GetObject("LightProbe") as Image);
            pLightProbePanelViewModel.Command = new DelegateCommand(CreatePanel);
            pLightProbePanelViewModel.ToolTipText = "Light Probes";
            ToolFramework.Instance.ServiceManagerInstance.GetService<ToolBarService>().AddItem(pLightProbePanelViewModel, "Lists");

            // Panel
            PanelService pPanelSvc = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (null != pPanelSvc)
            {
                // The panel is created once, docked on the right and hidden at once. The toolbar
                // button does not create a panel; CreatePanel only shows and activates this
                // instance.
                LightProbePanel newPanel = new LightProbePanel(m_LightProbeManager, null);
                pPanelSvc.AddPanel(newPanel, EDockState.DockRight);
                pPanelSvc.Hide(newPanel);
            }
        }

        public void CreatePanel(object sender)
        {
            PanelService pPanelSvc = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (null != pPanelSvc)
            {
                LightProbePanel pInstancedPanel = pPanelSvc.GetPanel<LightProbePanel>();
                if (null != pInstancedPanel)
                {
                    pPanelSvc.Show(pInstancedPanel);
                    pPanelSvc.Activate(pInstancedPanel);
                }
            }
        }

        public virtual unsafe void Update(double currentTime, float deltaTime)
        {
            // Dirty probes are rendered on every tick, whether or not the progress bar is showing.
            m_LightProbeManager.RenderDirtyLightProbes();

            if (m_ProgressBar.Visible && m_NumLightProbesToRender > 0)
            {
                int bounce;
                int lightProbe;

                int cubemapsToRender = (int)SwGraphics.INSTANCE.GetNumCubemapsToRender(SwGraphics.INSTANCE);
                if (cubemapsToRender > 0)
                {
                    lightProbe = m_NumLightProbesToRender;
                    // The remaining cubemaps are subtracted from the total (bounces × probes) to
                    // give the count already rendered. With 3 bounces, 4 probes and 5 cubemaps
                    // left: 12 - 5 = 7, so Bounce = 7 / 4 = 1 and LightProbe = 7 % 4 = 3.
                    bounce = m_NumBounces * lightProbe - cubemapsToRender;

                    m_ProgressBar.Bounce = bounce / lightProbe;
                    m_ProgressBar.LightProbe = bounce % m_NumLightProbesToRender;
                }
            }
        }

        public void OnRenderStarted(int numBounces, int numLightProbesToRender)
        {
            m_NumBounces = numBounces;
            m_NumLightProbesToRender = numLightProbesToRender;

            m_ProgressBar.NumBounces = numBounces;
            m_ProgressBar.NumLightProbes = m_NumLightProbesToRender;
            m_ProgressBar.Bounce = 0;
            m_ProgressBar.LightProbe = 0;
            m_ProgressBar.Show();
        }

        public void OnRenderFinished()
        {
            if (m_ProgressBar.InvokeRequired)
            {
                // When this is called off the progress bar's thread, the call is re-posted to that
                // thread and this invocation returns. The re-posted call does the actual work.
                m_ProgressBar.BeginInvoke(new Action(OnRenderFinished));
                return;
            }

            if (m_ProgressBar.Visible)
            {
                // Zeroing the totals stops Update's progress calculation until the next
                // OnRenderStarted.
                m_NumBounces = 0;
                m_NumLightProbesToRender = 0;
                m_ProgressBar.Hide();
            }            
        }
    }
}
