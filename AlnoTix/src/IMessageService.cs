/*
 * Service contract for user messages: it registers background tasks by name, posts messages at
 * several severities to a journal that can be cleared, and returns the latest message.
 */
namespace AlnoTix
{
    public interface IMessageService : IService
    {
        bool AssertsEnabled { get; set; }

        IBackgroundTaskItem AddTask(string taskName);
        IBackgroundTaskItem GetTask(string taskName);
        bool RemoveTask(string taskName);
        /// <summary>
        /// The bool result reports success, and the two out parameters return the task and subtask
        /// for the given names.
        /// </summary>
        bool Show(string taskName, string subtaskName, out IBackgroundTaskItem outTaskItem, out IBackgroundSubtaskItem outSubtaskItem);

        void PostSystemMessage(string message);
        void PostInfoMessage(string message);
        void PostInfoNotification(string message);
        void PostWarningMessage(string message);
        void PostErrorMessage(string message);
        /// <summary>
        /// Time, file, function and line are taken as strings, so callers must format them before
        /// posting.
        /// </summary>
        void PostDebugMessage(EMessageType msgType, EMessageCategory cat, string time, string message, string file, string funct, string line);
        
        void ClearMessageJournal();
        string GetLastMessage();
    }
}
