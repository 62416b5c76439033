using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AlnoTix;

namespace DortaLor
{
    public unsafe partial class MLightProbeManager
    {
        /// <summary>
        /// Light bounces each render takes; every bounce renders one cubemap per probe.
        /// </summary>
        private const int NumBounces = 3;

        private readonly List<MLightProbe> m_RenderingLightProbes = new List<MLightProbe>();

        public MLightProbeManager()
        {
            Name = "LightProbes";
            ObjectFolderName = "LightProbes";
            m_DirtyLightprobes = new List<MLightProbe>();
            AddTemplateType("lightProbe");
        }

        protected override Entity CreateObject(EntityController owner, ls.GameObjectTemplate* template)
        {
            return new MLightProbe(owner, template);
        }

        /// <summary>
        /// Takes the light probes that the engine read with the level; the list of probes waiting
        /// for a render starts empty.
        /// </summary>
        protected void InitLocals(ValueType levelTemplateId)
        {
            m_DirtyLightprobes.Clear();
            LoadLocals();
        }

        private void ReleaseResources()
        {
            m_DirtyLightprobes.Clear();
            m_RenderingLightProbes.Clear();
            if (m_EnabledLightProbes != null)
            {
                Marshal.FreeHGlobal((IntPtr)m_EnabledLightProbes);
                m_EnabledLightProbes = null;
            }
        }

        /// <summary>
        /// Renders the given probes: the scene is prepared, the cubemaps of every bounce are
        /// queued and the light probe plugin shows the progress. Nothing starts while a render
        /// is running.
        /// </summary>
        public void RenderLightProbes(List<MLightProbe> lightProbes)
        {
            if (IsRendering() || lightProbes.Count == 0)
                return;

            PreRender();
            m_RenderingLightProbes.Clear();
            m_RenderingLightProbes.AddRange(lightProbes);
            m_EnabledLightProbes = (ls.aof*)Marshal.AllocHGlobal(sizeof(ls.aof));
            foreach (MLightProbe lightProbe in lightProbes)
                m_DirtyLightprobes.Remove(lightProbe);
            ls.SwGraphics.INSTANCE.QueueCubemaps((uint)(NumBounces * lightProbes.Count));

            LightProbePlugin lightProbePlugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<LightProbePlugin>();
            if (lightProbePlugin != null)
                lightProbePlugin.OnRenderStarted(NumBounces, lightProbes.Count);
        }

        /// <summary>
        /// Renders every light probe of the level; with onlyEnabled, the disabled ones are left
        /// out.
        /// </summary>
        public void RenderAllLightProbes(bool onlyEnabled)
        {
            List<MLightProbe> lightProbes = new List<MLightProbe>();
            foreach (Entity entity in Objects.Values)
            {
                MLightProbe lightProbe = entity as MLightProbe;
                if (lightProbe != null && (!onlyEnabled || lightProbe.Enabled))
                    lightProbes.Add(lightProbe);
            }
            RenderLightProbes(lightProbes);
        }

        /// <summary>
        /// Called every tick: finishes the running render once the renderer has no cubemap left,
        /// else renders the probes whose settings changed since their last render.
        /// </summary>
        public void RenderDirtyLightProbes()
        {
            if (IsRendering())
            {
                if (ls.SwGraphics.INSTANCE.GetNumCubemapsToRender(ls.SwGraphics.INSTANCE) == 0)
                {
                    Marshal.FreeHGlobal((IntPtr)m_EnabledLightProbes);
                    m_EnabledLightProbes = null;
                    m_RenderingLightProbes.Clear();
                    PostRender();
                }
            }
            else if (m_DirtyLightprobes.Count > 0)
            {
                RenderLightProbes(new List<MLightProbe>(m_DirtyLightprobes));
            }
        }
    }
}
