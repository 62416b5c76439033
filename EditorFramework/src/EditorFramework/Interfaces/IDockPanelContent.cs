/*
 * Dock panel content exposes a read-only PersistsInGame flag.
 */
namespace EditorFramework.Interfaces
{
    public interface IDockPanelContent
    {
        bool PersistsInGame { get; }
    }
}
