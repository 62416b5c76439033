namespace DortaLor
{
    /// <summary>
    /// One translated string: its key and its text.
    /// </summary>
    public class MTranslatedString
    {
        public string Key { get; set; }
        public string Content { get; set; }
    }
}
