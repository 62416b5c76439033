/*
 * Contract for a background task that holds a BackgroundWorker, a display colour, a cancel flag
 * and a stage, and manages named subtasks that are added, fetched, activated, finalized and
 * removed.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace AlnoTix
{
    public interface IBackgroundTaskItem
    {
        string Name { get; }
        string DisplayName { get; set; }
        bool IsCancellable { get; set; }
        Color TaskColor { get; set; }
        BackgroundWorker Worker { get; set; }
        /// <summary>
        /// Progress and ProgressPercentage are read-only here, whereas subtasks expose setters for
        /// both.
        /// </summary>
        float Progress { get; }
        EProgressStage Stage { get; set; }
        int ProgressPercentage { get; }
        double SubtaskRemainTime { get; set; }

        IBackgroundSubtaskItem AddSubtask(string taskName);
        IBackgroundSubtaskItem GetSubtask(string taskName);
        bool RemoveSubtask(string taskName);
        bool ActivateSubtask(IBackgroundSubtaskItem subTask);
        bool FinalizeSubtask(IBackgroundSubtaskItem subTask);
    }
}
