using AlnoTix;

namespace ResourceSelectorPlugin
{
    /// <summary>
    /// The resource selector's plugin, as the start registers it. Its drop-down is created by the
    /// editors that use it, so the plugin itself has nothing to set up.
    /// </summary>
    public class Plugin : IPlugin
    {
        public override bool Init()
        {
            return true;
        }

        public override bool Start()
        {
            return true;
        }

        public override bool Stop()
        {
            return true;
        }
    }
}
