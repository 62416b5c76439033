/*
 * Base for plugins that subscribe to the framework game's session load and unload events when
 * constructed; subclasses override the two virtual handlers, which do nothing by default.
 */
using AlnoTix;

namespace EoCPluginCSharp
{
    public abstract class IEoCPlugin : IPlugin
    {
        public IEoCPlugin()
        {
            IGame game = AlnoTix.ToolFramework.Instance.Game;
            game.SessionLoaded += OnSessionLoaded;
            game.SessionUnloaded += OnSessionUnloaded;
        }

        public virtual void OnSessionLoaded(object sender, System.EventArgs e) {}
        public virtual void OnSessionUnloaded(object sender, System.EventArgs e) {}
    }
}
