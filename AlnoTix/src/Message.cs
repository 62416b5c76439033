namespace AlnoTix
{
    /// <summary>
    /// One journal entry of the message service, as the message panel lists it.
    /// </summary>
    public class Message
    {
        public EMessageType messageType;
        public EMessageCategory category;
        public string time;
        public string text;

        public Message(EMessageType type, EMessageCategory cat, string time, string text)
        {
            this.messageType = type;
            this.category = cat;
            this.time = time;
            this.text = text;
        }
    }
}
