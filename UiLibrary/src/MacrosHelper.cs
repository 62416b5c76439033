using AlnoTix;

namespace UiLibrary
{
    /// <summary>
    /// Short forms for reaching the framework's services and plugins.
    /// </summary>
    public static class MacrosHelper
    {
        /// <summary>
        /// The registered service of type T, or null when there is none.
        /// </summary>
        public static T GetService<T>() where T : class, IService
        {
            return ToolFramework.Instance.ServiceManagerInstance?.GetService<T>();
        }

        /// <summary>
        /// The loaded plugin of type T, or null when there is none.
        /// </summary>
        public static T GetPlugin<T>() where T : IPlugin
        {
            PluginService pluginService = GetService<PluginService>();
            return pluginService == null ? default(T) : pluginService.GetPlugin<T>();
        }

        public static IMessageService GetMessageService()
        {
            return ToolFramework.Instance.MessageService;
        }
    }
}
