/*
 * Declares the contracts for a message service. It tracks named background tasks, each of which
 * can hold named subtasks with a stage and a progress value. It also posts text messages of
 * several kinds and reports the last one posted. Tasks and subtasks are created, found and removed
 * by name string. A caller typically adds or looks up a task, then drives its subtasks through the
 * stages of EProgressStage.
 */
using System;
using System.ComponentModel;
using System.Drawing;


namespace AlnoTix
{
    public enum EProgressStage
    {
        Queued,
        InProgress,
        OnHold,
        Error,
        Cancelled,
        Finished
    }

    /// <summary>
    /// A subtask exposes progress both as a float and as an integer percentage, and both are
    /// settable independently.
    /// </summary>
    public interface IBackgroundSubtaskItem
    {
        EProgressStage Stage { get; set; }
        string Name { get; }
        string DisplayName { get; set; }
        bool IsIndeterminate { get; set; }
        float Progress { get; set; }
        int ProgressPercentage { get; set; }
    }

    /// <summary>
    /// A task's Progress and ProgressPercentage are read-only here, unlike a subtask's, so a task
    /// can only report them, not have them set through this interface.
    /// </summary>
    public interface IBackgroundTaskItem
    {
        string Name { get; }
        string DisplayName { get; set; }
        bool IsCancellable { get; set; }
        Color TaskColor { get; set; }

        BackgroundWorker Worker { get; set; }

        float Progress { get; }
        EProgressStage Stage { get; set; }
        int ProgressPercentage { get; }

        double SubtaskRemainTime { get; set; }

        /// <summary>
        /// Subtasks are keyed by the name passed in; GetSubtask and RemoveSubtask take the same
        /// name string.
        /// </summary>
        IBackgroundSubtaskItem AddSubtask(string taskName);
        IBackgroundSubtaskItem GetSubtask(string taskName);
        bool RemoveSubtask(string taskName);
        bool ActivateSubtask(IBackgroundSubtaskItem subTask);
        bool FinalizeSubtask(IBackgroundSubtaskItem subTask);
    }

    public enum EMessageType
    {
        System,
        Info,
        Error,
        Warning
    }

    public enum EMessageCategory
    {
        Editor,
        Code,
        Art,
        Design,
        Animation,
        Script,
        Sound,
        Genome
    }


    public interface IMessageService : IService
    {
        bool AssertsEnabled { get; set; }
        bool AssertsOverlayEnabled { get; set; }

        IBackgroundTaskItem AddTask(string taskName);
        IBackgroundTaskItem GetTask(string taskName);
        bool RemoveTask(string taskName);
        /// <summary>
        /// Show hands back both the task and the subtask item through out parameters, alongside its
        /// bool result.
        /// </summary>
        bool Show(string taskName, string subtaskName, out IBackgroundTaskItem outTaskItem, out IBackgroundSubtaskItem outSubtaskItem);

        void PostSystemMessage(string message);
        void PostInfoMessage(string message);
        void PostInfoNotification(string message);
        void PostWarningMessage(string message);
        void PostErrorMessage(string message);
        /// <summary>
        /// Time, file, function and line all arrive as strings, so callers must format any numeric
        /// line value themselves.
        /// </summary>
        void PostDebugMessage(EMessageType msgType, EMessageCategory cat, string time, string message,
                              String file, String funct, String line);
        void ClearMessageJournal();

        string GetLastMessage();
    }
}
