using System;
using AlnoTix;
using DortaLor;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// The "project" start argument opens a known project without showing the browser.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class ProjectPluginTests
    {
        [Fact]
        public unsafe void ProjectArgumentNamingAModuleIsTakenOnce()
        {
            FrameworkPlugin framework = new FrameworkPlugin();
            Assert.True(framework.Init());
            string name = "Proj" + Guid.NewGuid().ToString("N");
            ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, name, "Add-on", Guid.NewGuid().ToString());

            ProjectPlugin plugin = new ProjectPlugin(new ProjectPluginCallbackWrapper());
            Assert.True(plugin.Init());
            MProject project = plugin.GetAvailableProjectWithName(name);
            Assert.NotNull(project);
            Assert.Equal("Add-on", project.GetProjectType());

            ToolFramework.Instance.Arguments["project"] = name;
            Assert.True(plugin.OpenRequest(false));
            Assert.False(ToolFramework.Instance.Arguments.ContainsKey("project"));
        }
    }
}
