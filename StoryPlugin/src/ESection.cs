namespace StoryPlugin
{
    /// <summary>
    /// The three sections of a story goal file, each edited in its own editor of a StoryPanel.
    /// </summary>
    public enum ESection
    {
        eSection_Init,
        eSection_KB,
        eSection_Exit
    }
}
