using System;

namespace AlnoTix
{
    /// <summary>
    /// an event that a normal message is send to the message service
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        private Message m_message;

        public MessageEventArgs(Message msg)
        {
            m_message = msg;
        }

        public Message MessageInstance
        {
            get
            {
                return m_message;
            }
        }
    }

    /// <summary>
    /// an event that a debug message is send to the message service
    /// </summary>
    public class DebugMessageEventArgs : EventArgs
    {
        private DebugMessage m_message;

        public DebugMessageEventArgs(DebugMessage msg)
        {
            m_message = msg;
        }

        public DebugMessage MessageInstance
        {
            get
            {
                return m_message;
            }
        }
    }
}
