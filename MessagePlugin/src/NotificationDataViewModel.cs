/*
 * Wraps a MessageItem for a timed notification, exposing its short text and type brush. Equality
 * compares the full Message text only, ignoring creation time, while the hash comes from the short
 * text.
 */
using System;
using System.Windows.Media;

namespace MessagePlugin
{
    public class NotificationDataViewModel
    {
        private readonly MessageItem m_Data;

        public NotificationDataViewModel(MessageItem data, DateTime dateTime)
        {
            m_Data = data;
            CreationTime = dateTime;
        }

        public string Text { get { return m_Data.ShortMessage; } }

        public Brush Color { get { return m_Data.TextColor; } }
        public DateTime CreationTime { get; }

        public override bool Equals(object obj)
        {
            NotificationDataViewModel otherVm = obj as NotificationDataViewModel;

            if (otherVm == null)
                return false;

            return m_Data.Message.Equals(otherVm.m_Data.Message);
        }

        public override int GetHashCode()
        {
            return Text.GetHashCode();
        }
    }
}
