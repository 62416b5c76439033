namespace DortaLor
{
    /// <summary>
    /// Opens the editor of a script resource; the game's script plugin provides it.
    /// </summary>
    public interface IScriptResourceEditorCreator
    {
        void OpenEditor(ScriptResource resource);
    }
}
