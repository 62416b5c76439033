namespace DortaLor
{
    public partial class RootTemplatePlugin
    {
        /// <summary>
        /// Takes the framework's template manager and registers the templates panel.
        /// </summary>
        public override bool Start()
        {
            m_TemplateManager = FrameworkPlugin.TemplateManager;
            RegisterPanel();
            return true;
        }
    }
}
