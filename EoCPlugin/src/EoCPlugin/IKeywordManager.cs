namespace EoCPlugin
{
    /// <summary>
    /// The keyword sources of the keyword editor: the story syntax and the Osiris symbol
    /// definitions, each a null-terminated array of C strings.
    /// </summary>
    public interface IKeywordManager
    {
        void ReloadDialogs();

        unsafe sbyte** GetSyntax();

        unsafe sbyte** GetDefinitions();
    }
}
