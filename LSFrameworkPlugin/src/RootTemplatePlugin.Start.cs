namespace DortaLor
{
    public partial class RootTemplatePlugin
    {
        /// <summary>
        /// Takes the framework's template manager, registers the templates panel, and the
        /// creation mode that places objects made from the selected templates.
        /// </summary>
        public override bool Start()
        {
            m_TemplateManager = FrameworkPlugin.TemplateManager;
            RegisterPanel();

            AlnoTix.InteractionModeService modes = AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService<AlnoTix.InteractionModeService>();
            AlnoTix.ToolBarService toolBar = AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService<AlnoTix.ToolBarService>();
            if (modes != null && toolBar != null)
                modes.Register(new CreationInteractionMode(AlnoTix.ToolFramework.Instance.RenderForm), "General", toolBar);
            return true;
        }
    }
}
