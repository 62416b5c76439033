namespace DortaLor
{
    /// <summary>
    /// One translated string: its key, its text and its speakers (names separated by ';').
    /// </summary>
    public class MTranslatedString
    {
        public string Key { get; set; }
        public string Content { get; set; }
        public string Speaker { get; set; }
    }
}
