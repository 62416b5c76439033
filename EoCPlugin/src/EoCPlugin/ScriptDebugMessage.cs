using AlreRio;

namespace EoCPlugin
{
    //This message class is necessary to convert ls::Message in managed code, otherwise an access violation would happen
    //when accessing the fields
    public class ScriptDebugMessage
    {
        public ls.EScriptDebugMessageType messageType;
        public int lineNumber;
        public string description;
        public string templateName;
        public string templateGUID;

        public ScriptDebugMessage(ls.EScriptDebugMessageType debugType, int lineNumber, string description, string templateName, string templateGUID)
        {
            this.messageType = debugType;
            this.lineNumber = lineNumber;
            this.description = description;
            this.templateName = templateName;
            this.templateGUID = templateGUID;
        }

    }
}
