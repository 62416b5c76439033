/*
 * Collects editor messages and debug messages in lists, each guarded by its own lock, and copies
 * every post into a MessageJournal that a message panel reads. A post is stored in its list,
 * turned into a journal entry through JournalEntryFactory, announced with JournalEntryAdded, and
 * then announced with its typed event. Task calls are passed to the task host when one is set, and
 * otherwise return null or false. The IService members are empty defaults that accept every
 * lifecycle and input call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace AlnoTix
{
    /// <summary>
    /// Shows background tasks for the message service; the message panel's plugin hands one in.
    /// </summary>
    public interface IBackgroundTaskHost
    {
        IBackgroundTaskItem AddTask(string taskName);
        IBackgroundTaskItem GetTask(string taskName);
        bool RemoveTask(string taskName);
    }

    /// <summary>
    /// The journal entries a message panel reads. Lock and Unlock keep posting threads out while a
    /// reader walks or clears the list.
    /// </summary>
    public class MessageJournal : IEnumerable
    {
        /// <summary>
        /// The list itself is the lock object for the lock statements and for Lock/Unlock, so a
        /// reader holding Lock blocks Add, Clear and Remap on other threads. Monitor is reentrant,
        /// so the thread holding Lock may still Add.
        /// </summary>
        private readonly List<object> m_Entries = new List<object>();

        public int Count { get { return m_Entries.Count; } }

        /// <summary>
        /// Each Lock must be matched by Unlock on the same thread; otherwise Monitor.Exit throws
        /// SynchronizationLockException.
        /// </summary>
        public void Lock()
        {
            Monitor.Enter(m_Entries);
        }

        public void Unlock()
        {
            Monitor.Exit(m_Entries);
        }

        public void Add(object entry)
        {
            lock (m_Entries)
            {
                m_Entries.Add(entry);
            }
        }

        public void Clear()
        {
            lock (m_Entries)
            {
                m_Entries.Clear();
            }
        }

        /// <summary>
        /// Replaces every entry by what the function makes of it.
        /// </summary>
        public void Remap(Func<object, object> remap)
        {
            lock (m_Entries)
            {
                for (int i = 0; i < m_Entries.Count; i++)
                {
                    // The list is replaced in place, so the count and order of entries stay the
                    // same.
                    m_Entries[i] = remap(m_Entries[i]);
                }
            }
        }

        /// <summary>
        /// Walks the live list rather than a copy; a change during the walk makes the enumerator
        /// throw, which holding Lock around the walk prevents.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_Entries.GetEnumerator();
        }
    }

    /// <summary>
    /// Collects the editor's messages and debug messages, tells listening panels about them, and
    /// passes background tasks to the task host that the message panel hands in.
    /// </summary>
    public class MessageService : IMessageService
    {
        /// <summary>
        /// m_Messages and m_DebugMessages each lock on themselves, and the journal has its own
        /// lock, so the three are never held as one.
        /// </summary>
        private readonly List<Message> m_Messages = new List<Message>();
        private readonly List<DebugMessage> m_DebugMessages = new List<DebugMessage>();
        private readonly MessageJournal m_Journal = new MessageJournal();

        public event EventHandler<MessageEventArgs> MessageAdded;
        public event EventHandler MessagesRemoved;
        public event EventHandler<DebugMessageEventArgs> DebugMessageAdded;
        public event EventHandler DebugMessagesRemoved;

        public bool AssertsEnabled { get; set; }
        public bool AssertsOverlayEnabled { get; set; }

        /// <summary>
        /// All entries, for the message panel. Each posted message goes in as made by
        /// JournalEntryFactory.
        /// </summary>
        public MessageJournal Messages { get { return m_Journal; } }

        /// <summary>
        /// Null by default, in which case the message itself is stored as the entry.
        /// </summary>
        private Func<Message, object> m_JournalEntryFactory;

        /// <summary>
        /// Turns a posted message into the entry stored in Messages; by default the message itself.
        /// Setting it also turns the messages already stored into such entries.
        /// </summary>
        public Func<Message, object> JournalEntryFactory
        {
            get { return m_JournalEntryFactory; }
            set
            {
                m_JournalEntryFactory = value;
                if (value != null)
                {
                    // Only entries that are still Message objects are converted; entries already
                    // turned into something else are left as they are.
                    m_Journal.Remap(entry => entry is Message ? value((Message)entry) : entry);
                }
            }
        }

        /// <summary>
        /// Raised with each new journal entry, after it is stored in Messages.
        /// </summary>
        public event EventHandler<JournalEntryEventArgs> JournalEntryAdded;

        /// <summary>
        /// Null until a host is handed in; until then AddTask and GetTask return null, and
        /// RemoveTask and Show return false.
        /// </summary>
        public IBackgroundTaskHost TaskHost { get; set; }

        #region IService Members

        public virtual string Name { get { return "MessageService"; } }

        public virtual bool Initialize() { return true; }
        public virtual bool Start() { return true; }
        public virtual bool Stop() { return true; }
        public virtual void AddMenuItem() { }

        public virtual void OnGameStarted(object sender, EventArgs e) { }
        public virtual void OnGameExits(object sender, EventArgs e) { }
        public virtual void OnGamePaused(object sender, EventArgs e) { }
        public virtual void OnGameUnpaused(object sender, EventArgs e) { }
        public virtual void OnClientGamePaused(object sender, EventArgs e) { }
        public virtual void OnClientGameUnpaused(object sender, EventArgs e) { }
        public virtual void OnLevelLoaded(object sender, EventArgs e) { }
        public virtual void OnLevelStarted(object sender, EventArgs e) { }
        public virtual void OnLevelTemplateLoaded(object sender, EventArgs e) { }
        public virtual void OnLevelUnloaded(object sender, EventArgs e) { }
        public virtual void OnModuleLoaded(object sender, EventArgs e) { }
        public virtual void OnModuleUnloaded(object sender, EventArgs e) { }

        public virtual bool MouseUp(object sender, MouseEventArgs eventArgs) { return false; }
        public virtual bool MouseMove(object sender, MouseEventArgs eventArgs) { return false; }
        public virtual bool MouseDown(object sender, MouseEventArgs eventArgs) { return false; }
        public virtual void MouseWheel(object sender, MouseEventArgs eventArgs) { }
        public virtual void MouseDrag(object sender, DragEventArgs eventArgs) { }
        public virtual void DragEnter(object sender, DragEventArgs eventArgs) { }
        public virtual void DragLeave(object sender, EventArgs eventArgs) { }
        public virtual void DragDrop(object sender, DragEventArgs eventArgs) { }
        public virtual void KeyDown(object sender, KeyEventArgs e) { }
        public virtual void KeyUp(object sender, KeyEventArgs e) { }
        public virtual void KeyPress(object sender, KeyPressEventArgs e) { }
        public virtual void DoubleClick(object sender, MouseEventArgs e) { }
        public virtual void SaveLayout(object sender, EventArgs e) { }
        public virtual void LoadLayout(object sender, EventArgs e) { }
        public virtual void EnableUI() { }
        public virtual void DisableUI() { }

        #endregion

        #region Tasks

        public IBackgroundTaskItem AddTask(string taskName)
        {
            return TaskHost != null ? TaskHost.AddTask(taskName) : null;
        }

        public IBackgroundTaskItem GetTask(string taskName)
        {
            return TaskHost != null ? TaskHost.GetTask(taskName) : null;
        }

        public bool RemoveTask(string taskName)
        {
            return TaskHost != null && TaskHost.RemoveTask(taskName);
        }

        public bool Show(string taskName, string subtaskName, out IBackgroundTaskItem outTaskItem, out IBackgroundSubtaskItem outSubtaskItem)
        {
            // An existing task or subtask with that name is reused, and a new one is added
            // otherwise. The method returns false exactly when outSubtaskItem is null, which
            // includes the case with no host.
            outTaskItem = GetTask(taskName) ?? AddTask(taskName);
            outSubtaskItem = null;
            if (outTaskItem == null)
            {
                return false;
            }
            outSubtaskItem = outTaskItem.GetSubtask(subtaskName) ?? outTaskItem.AddSubtask(subtaskName);
            return outSubtaskItem != null;
        }

        #endregion

        #region Messages

        public void PostSystemMessage(string message)
        {
            Post(new Message(EMessageType.System, EMessageCategory.Editor, Now(), message));
        }

        public void PostInfoMessage(string message)
        {
            Post(new Message(EMessageType.Info, EMessageCategory.Editor, Now(), message));
        }

        /// <summary>
        /// A notification is posted as an ordinary info message.
        /// </summary>
        public void PostInfoNotification(string message)
        {
            PostInfoMessage(message);
        }

        public void PostWarningMessage(string message)
        {
            Post(new Message(EMessageType.Warning, EMessageCategory.Editor, Now(), message));
        }

        public void PostErrorMessage(string message)
        {
            Post(new Message(EMessageType.Error, EMessageCategory.Editor, Now(), message));
        }

        /// <summary>
        /// The time comes as the caller's text, unlike the editor messages, which are stamped by
        /// Now.
        /// </summary>
        public void PostDebugMessage(EMessageType msgType, EMessageCategory cat, string time, string message, string file, string funct, string line)
        {
            DebugMessage debugMessage = new DebugMessage(msgType, cat, time, message, file, funct, line);
            lock (m_DebugMessages)
            {
                m_DebugMessages.Add(debugMessage);
            }
            // A debug message goes into the journal but not into m_Messages, so GetMessages,
            // GetLastMessage and RepostMessages leave it out.
            AddJournalEntry(debugMessage);
            DebugMessageAdded?.Invoke(this, new DebugMessageEventArgs(debugMessage));
        }

        /// <summary>
        /// MessagesRemoved is raised first, through ClearMessages, and DebugMessagesRemoved second.
        /// </summary>
        public void ClearMessageJournal()
        {
            ClearMessages();
            lock (m_DebugMessages)
            {
                m_DebugMessages.Clear();
            }
            DebugMessagesRemoved?.Invoke(this, EventArgs.Empty);
        }

        public void ClearMessages()
        {
            lock (m_Messages)
            {
                m_Messages.Clear();
            }
            // The journal is emptied whole, including the entries made from debug messages, even
            // though m_DebugMessages is kept.
            m_Journal.Clear();
            MessagesRemoved?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sends every stored message to the listeners again, e.g. for a panel shown after they
        /// were posted.
        /// </summary>
        public void RepostMessages()
        {
            // Iterates a copy, so handlers may post or clear during the repost. Only MessageAdded
            // is raised, so the journal gets no duplicate entries.
            foreach (Message message in GetMessages())
            {
                MessageAdded?.Invoke(this, new MessageEventArgs(message));
            }
        }

        public List<Message> GetMessages()
        {
            lock (m_Messages)
            {
                return new List<Message>(m_Messages);
            }
        }

        public List<DebugMessage> GetDebugMessages()
        {
            lock (m_DebugMessages)
            {
                return new List<DebugMessage>(m_DebugMessages);
            }
        }

        public string GetLastMessage()
        {
            lock (m_Messages)
            {
                // Returns null when no message has been posted.
                return m_Messages.Count > 0 ? m_Messages[m_Messages.Count - 1].text : null;
            }
        }

        /// <summary>
        /// The lock covers only the list; the journal entry and both events run after it is
        /// released, synchronously on the posting thread.
        /// </summary>
        private void Post(Message message)
        {
            lock (m_Messages)
            {
                m_Messages.Add(message);
            }
            AddJournalEntry(message);
            MessageAdded?.Invoke(this, new MessageEventArgs(message));
        }

        private void AddJournalEntry(Message message)
        {
            // Entries made with a factory already have their final form, so a later Remap leaves
            // them alone unless the factory returns the Message itself.
            object entry = m_JournalEntryFactory != null ? m_JournalEntryFactory(message) : message;
            m_Journal.Add(entry);
            JournalEntryAdded?.Invoke(this, new JournalEntryEventArgs(entry));
        }

        private static string Now()
        {
            // Gives the local time of day on a 24-hour clock, without a date.
            return DateTime.Now.ToString("HH:mm:ss");
        }

        #endregion
    }

    /// <summary>
    /// Entry is whatever the factory returned, which need not be a Message.
    /// </summary>
    public class JournalEntryEventArgs : EventArgs
    {
        public object Entry { get; }

        public JournalEntryEventArgs(object entry)
        {
            Entry = entry;
        }
    }
}
