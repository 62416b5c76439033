namespace StoryPlugin
{
    /// <summary>
    /// What the story editor reads of the game's story system; the game plugin hands it in
    /// through <see cref="StoryEditorPlugin.SetComponents"/> when a module is loaded.
    /// </summary>
    public interface IOsirisManager
    {
        /// <summary>
        /// The file declaring the story's parameter types ("type NAME" lines) and its event,
        /// query and call functions.
        /// </summary>
        string GetStoryHeaderFile();

        /// <summary>
        /// The folder of the loaded mod's goal files.
        /// </summary>
        string GetGoalsPath();
    }

    /// <summary>
    /// Supplies the game objects offered in the story editor's completion.
    /// </summary>
    public interface IAutoCompleteSupplier
    {
        /// <summary>
        /// The file of "TYPE name" lines; each object is written in the story as TYPE_name.
        /// </summary>
        string GetObjectFile();
    }
}
