using EditorFramework.Interfaces;

namespace EditorFramework.FrameworkClass
{
    /// <summary>
    /// Access to the running editor application, which is the WPF application implementing
    /// IApplication.
    /// </summary>
    public static class Application
    {
        public static IApplication Current => System.Windows.Application.Current as IApplication;

        public static IMainWindow EditorWindow => Current?.EditorWindow;
    }
}
