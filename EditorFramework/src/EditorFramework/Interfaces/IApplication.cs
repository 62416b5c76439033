/*
 * Gives access to the editor's main window through the application.
 */
namespace EditorFramework.Interfaces
{
    public interface IApplication
    {
        IMainWindow EditorWindow { get; }
    }
}
