/*
 * Starts the command, plugin, panel, toolbar and shortcut services through one service manager
 * that is swapped into the shared tool framework. It then checks that the start has registered a
 * hidden CommandStackForm panel under "CommandStack" and has started a plugin added beforehand.
 * The framework's previous service manager is put back in the finally block, because the other
 * tests of the collection use the same framework instance.
 */
using System.Collections.Generic;
using AlnoTix;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// Tests in one xunit collection run one after another, so no two of them swap the framework's
    /// service manager at the same time.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class ServiceStartTests
    {
        [Fact]
        public void StartServices_CommandServiceMakesTheHiddenCommandStackPanel_AndThePluginsStartAfterIt()
        {
            ServiceManager old = ToolFramework.Instance.ServiceManagerInstance;
            try
            {
                // Registered in GlassesApp.StartServices' order (without its WPF window parts);
                // GlassesApp.InitServices starts them.
                ServiceManager serviceManager = new ServiceManager();
                ToolFramework.Instance.ServiceManagerInstance = serviceManager;
                serviceManager.AddService(new CommandService());
                PluginService pluginService = new PluginService();
                serviceManager.AddService(pluginService);
                PanelService panelService = new PanelService();
                serviceManager.AddService(panelService);
                serviceManager.AddService(new ToolBarService());
                serviceManager.AddService(new ShortcutService());
                List<string> log = new List<string>();
                pluginService.AddPlugin(new RecordingPlugin("a", log));

                serviceManager.StartServices();

                CommandStackForm commandStack = Assert.IsType<CommandStackForm>(panelService.GetPanel("CommandStack"));
                Assert.False(commandStack.Visible);
                Assert.Contains("a:Start", log);
            }
            finally
            {
                ToolFramework.Instance.ServiceManagerInstance = old;
            }
        }
    }
}
