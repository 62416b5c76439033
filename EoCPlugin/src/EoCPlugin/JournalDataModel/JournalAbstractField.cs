namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// A value of a journal item; CompileToString gives the text it is stored and exported as,
    /// and LoadFromString reads that text back.
    /// </summary>
    public abstract class JournalAbstractField : JournalAbstractItem
    {
        public abstract string CompileToString();

        public abstract void LoadFromString(string value);
    }
}
