using AlnoTix;

namespace TagEditor
{
    /// <summary>
    /// The tag editor as the start registers it. Its own part is not in this repository, so
    /// the plugin has nothing to set up.
    /// </summary>
    public class TagEditorPlugin : IPlugin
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
