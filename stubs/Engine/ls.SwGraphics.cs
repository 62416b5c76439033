using System.Collections.Generic;

// Stand-in for the engine's renderer singleton (ls::SwGraphics): it keeps the light probes
// registered with it and the cubemaps queued for rendering; it draws nothing and counts one
// queued cubemap as done each time the queue is read.
namespace ls
{
    public unsafe class SwGraphics
    {
        public static readonly SwGraphics INSTANCE = new SwGraphics();

        private readonly List<System.IntPtr> m_LightProbes = new List<System.IntPtr>();
        private uint m_CubemapsToRender;

        public void RegisterLightProbe(SwGraphics graphics, LightProbe* probe)
        {
            m_LightProbes.Add((System.IntPtr)probe);
        }

        public void UnregisterLightProbe(SwGraphics graphics, LightProbe* probe)
        {
            m_LightProbes.Remove((System.IntPtr)probe);
        }

        public void QueueCubemaps(uint count)
        {
            m_CubemapsToRender += count;
        }

        public uint GetNumCubemapsToRender(SwGraphics graphics)
        {
            uint count = m_CubemapsToRender;
            if (m_CubemapsToRender > 0)
                m_CubemapsToRender--;
            return count;
        }
    }
}
