/*
 * Lifecycle stages for background work, and the contract for a named subtask that reports its
 * stage, display name and progress, which can be indeterminate.
 */
using System;
using System.ComponentModel;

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

    public interface IBackgroundSubtaskItem 
    {
        EProgressStage Stage { get; set; }
        /// <summary>
        /// Name has no setter, unlike DisplayName.
        /// </summary>
        string Name { get; }
        string DisplayName { get; set; }
        bool IsIndeterminate { get; set; }
        float Progress { get; set; }
        int ProgressPercentage { get; set; }
    }
}
