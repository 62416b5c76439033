namespace AlnoTix
{
    /// <summary>
    /// A journal entry that also names the source file, function and line it was posted from.
    /// </summary>
    public class DebugMessage : Message
    {
        public string file;
        public string funct;
        public string line;

        public DebugMessage(EMessageType type, EMessageCategory cat, string time, string text, string file, string funct, string line)
            : base(type, cat, time, text)
        {
            this.file = file;
            this.funct = funct;
            this.line = line;
        }
    }
}
