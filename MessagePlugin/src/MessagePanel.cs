/*
 * Docks the message list into the editor and moves messages from whatever thread posts them onto
 * the UI thread. The service's entry factory builds a MessageItem per message, and its added event
 * pushes that item into a locked queue. A 200 ms DispatcherTimer then drains the queue into the
 * base control's Add on the dispatcher thread.
 */
using System;
using System.Collections.Generic;
using EditorFramework.Interfaces;
using AlnoTix;
using System.Windows.Threading;

namespace MessagePlugin
{
  public class MessagePanel : MessagePanelUserControl, IDockPanelContent, IDisposable
  {
    public bool PersistsInGame
    {
      get { return true; }
    }

    private DispatcherTimer m_Timer;
    private Object m_MessageLock = new Object();
    private List<MessageItem> m_MessageQueue = new List<MessageItem>();

    public MessagePanel( MessageService messageService )
      : base(messageService)
    {
      m_Timer = new DispatcherTimer();
      m_Timer.Tick += new EventHandler(OnTimer);
      m_Timer.Interval = TimeSpan.FromMilliseconds(200);
      m_Timer.Start();

      // The service stores each posted message as a MessageItem and hands it on from the posting
      // thread; the timer brings it to the UI.
      messageService.JournalEntryFactory = CreateMessageItem;
      // This handler can run off the UI thread, so it only queues the item.
      messageService.JournalEntryAdded += (sender, e) => AddMessage((MessageItem)e.Entry);
    }

    /// <summary>
    /// The panel's entry for a posted message; a debug message's source goes into ExtraInfo.
    /// </summary>
    public static MessageItem CreateMessageItem(Message message)
    {
      // ExtraInfo takes the form file(line): function, e.g. "a.cpp(42): Load"; a null text becomes
      // "" so ShortMessage never sees null.
      DebugMessage debugMessage = message as DebugMessage;
      return new MessageItem
      {
        Time = message.time,
        Type = message.messageType,
        Category = message.category,
        Message = message.text ?? "",
        ExtraInfo = debugMessage != null ? string.Format("{0}({1}): {2}", debugMessage.file, debugMessage.line, debugMessage.funct) : ""
      };
    }

    protected void Dispose(bool disposing)
    {
      if (disposing && m_Timer != null)
      {
        // Once the timer stops, nothing drains the queue any more.
        m_Timer.Stop();
        m_Timer = null;
      }
    }

    public void AddMessage(MessageItem item)
    {
      lock( m_MessageLock )
      {
        m_MessageQueue.Add(item);
      }
    }

    public void OnTimer(object source, EventArgs e)
    {
      lock (m_MessageLock)
      {
        // Holding the lock while adding keeps posting threads from changing the list
        // mid-iteration; Clear afterwards empties it for the next tick.
        foreach (MessageItem item in m_MessageQueue)
        {
          Add(item);
        }
        m_MessageQueue.Clear();
      }
    }

    #region IDisposable Members

    public void Dispose()
    {
      this.Dispose(true);
    }

    #endregion
  }
}
