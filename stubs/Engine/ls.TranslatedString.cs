// Stand-in for the engine's translated string (namespace ls): the localization handle of a text
// and its reference (source language) text.
namespace ls
{
    public enum EGender
    {
        EGENDER_MASCULINE = 0,
        EGENDER_FEMININE = 1,
        Both = 2,
    }

    public unsafe struct TranslatedString
    {
        public FixedString Handle;
        public sbyte* ReferenceString;
    }

    /// <summary>
    /// The quest definitions the engine read from a journal file.
    /// </summary>
    public unsafe struct QuestDefinitionList
    {
        public int Count;
    }
}
