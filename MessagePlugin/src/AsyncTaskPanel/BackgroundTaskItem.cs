/*
 * Tracks one named background task as a list of subtasks and exposes its combined progress, stage,
 * colour and cancel state for WPF data binding. All changes to the subtask collection run on the
 * dispatcher of the creating object, through CheckAccess and Dispatcher.Invoke or the timer, so
 * bound views see them on that thread. The task's stage is derived from the subtasks: subtasks
 * raise StageUpdated, which reorders them and re-notifies bindings. Subtasks attach to the shared
 * BackgroundWorker through ActivateSubtask and detach in FinalizeSubtask. A 200 ms timer drops
 * finished subtasks after SubtaskRemainTime seconds and reports the new count through
 * TaskCountChanged.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using BelraLor.Commands;
using AlnoTix;
using Color = System.Drawing.Color;
using Brush = System.Windows.Media.Brush;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

namespace MessagePlugin.AsyncTaskPanel
{
    /// <summary>
    /// Raised by BackgroundSubtaskItem when its stage changes; OnStageUpdated is the handler
    /// attached to it.
    /// </summary>
    delegate void StageUpdatedHandler<T>(T sender, EProgressStage stage);
    /// <summary>
    /// Carries the subtask count after an add or timed removal; the host panel uses a count of zero
    /// to drop the task.
    /// </summary>
    delegate void TaskCountChangedHandler<T>(T sender, int taskCount);

    public class BackgroundTaskItem : IBackgroundTaskItem, INotifyPropertyChanged
    {
        public ICommand TaskCancelCommand { get; private set; }

        string m_DisplayName = "";
        bool m_IsCancellable;
        Color m_TaskColor;
        /// <summary>
        /// Seconds a non-busy subtask stays listed after its FinishedTime before RemoveOldest drops
        /// it.
        /// </summary>
        double m_SubtaskRemainTime = 10;

        BackgroundWorker m_Worker;

        string m_Name;
        ObservableCollection<BackgroundSubtaskItem> m_SubtaskItems = new ObservableCollection<BackgroundSubtaskItem>();

        /// <summary>
        /// Its Dispatcher is the thread every change to m_SubtaskItems is routed to, and the one
        /// that runs the timer.
        /// </summary>
        DispatcherObject m_Creator;
        DispatcherTimer m_Timer;
        /// <summary>
        /// The subtask currently listening to m_Worker; at most one is attached at a time.
        /// </summary>
        BackgroundSubtaskItem m_CurrentActiveSubtask;

        internal event TaskCountChangedHandler<BackgroundTaskItem> TaskCountChanged;
        public event PropertyChangedEventHandler PropertyChanged;
        public event Action CancelClicked;

        internal BackgroundTaskItem(DispatcherObject creator, string name)
        {
            this.Name = name;

            this.m_Creator = creator;

            this.TaskColor = DefaultTaskColors.DefaultTaskColor;

            // The timer ticks on the creator's dispatcher, so RemoveOldest runs on the same thread
            // that owns the collection. It is enabled at once and runs for the object's lifetime.
            m_Timer = new DispatcherTimer(DispatcherPriority.Normal, creator.Dispatcher);
            m_Timer.Tick += OnTimer;
            m_Timer.Interval = new TimeSpan(0, 0, 0, 0, 200);
            m_Timer.IsEnabled = true;

            TaskCancelCommand = new DelegateCommand(_ => this.CancelTask());
        }

        /// <summary>
        /// Clears without raising TaskCountChanged, so the host panel keeps the task listed.
        /// </summary>
        internal void Reset()
        {
            this.SubtaskItems.Clear();
        }

        #region Per-Task Properties

        public string Name
        {
            get { return this.m_Name; }
            private set { this.m_Name = value; }
        }

        public bool IsCancellable
        {
            get { return this.m_IsCancellable; }
            set
            {
                this.m_IsCancellable = value;
                this.NotifyPropertyChanged("IsCancellable");
            }
        }

        public bool IsBusy
        {
            get { return this.Stage == EProgressStage.Queued || this.Stage == EProgressStage.OnHold || 
                        this.Stage == EProgressStage.InProgress; }
        }

        /// <summary>
        /// Hidden rather than Collapsed, so the cancel button keeps its layout space when not
        /// shown.
        /// </summary>
        public Visibility CancelVisibility
        {
            get { return this.IsCancellable && this.IsBusy ? Visibility.Visible : Visibility.Hidden; }
        }

        public string DisplayName
        {
            get { return this.m_DisplayName; }
            set
            {
                this.m_DisplayName = value;
                this.NotifyPropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// Averages the subtask progress values and clamps the result to 0..1. For example,
        /// subtasks at 1.0, 0.5 and 0.0 give 1.5 / 3 = 0.5.
        /// </summary>
        public float Progress
        {
            get
            {
                float progress = 0;

                for (int i = 0; i < this.SubtaskItems.Count; i++)
                    progress += this.SubtaskItems[i].Progress;

                progress /= this.SubtaskItems.Count;

                return Math.Min(Math.Max(progress, 0.0f), 1.0f);
            }
        }

        /// <summary>
        /// Truncates rather than rounds: 0.999 becomes 99.
        /// </summary>
        public int ProgressPercentage
        {
            get { return Math.Min(Math.Max((int)(this.Progress * 100.0f), 0), 100); }
        }

        public EProgressStage Stage
        {
            get
            {
                // Precedence: any InProgress subtask wins. Finished and Cancelled are reported only
                // when every subtask has that stage; any other mix, or no subtasks, reports
                // Queued, which IsBusy counts as busy.
                if (this.m_SubtaskItems.Count > 0)
                {
                    if (CountSubtaskStage(EProgressStage.InProgress) > 0)
                        return EProgressStage.InProgress;

                    if (this.CountSubtaskStage(EProgressStage.Finished) >= this.SubtaskItems.Count)
                        return EProgressStage.Finished;

                    if (this.CountSubtaskStage(EProgressStage.Cancelled) >= this.SubtaskItems.Count)
                        return EProgressStage.Cancelled;
                }

                return EProgressStage.Queued;
            }
            // Pushes the same stage onto every subtask; each subtask may then raise StageUpdated
            // in turn.
            set
            {
                for (int i = 0; i < this.SubtaskItems.Count; i++)
                    this.SubtaskItems[i].Stage = value;

                this.NotifyPropertyChanged("Stage");
            }
        }

        public double SubtaskRemainTime
        {
            get { return m_SubtaskRemainTime; }
            set { m_SubtaskRemainTime = value; }
        }

        public ObservableCollection<BackgroundSubtaskItem> SubtaskItems
        {
            get { return m_SubtaskItems; }
        }

        public BackgroundWorker Worker
        {
            get { return this.m_Worker; }
            set { this.m_Worker = value; }
        }

        internal DateTime FinishedTime { get; set; }

        /// <summary>
        /// Error and Cancelled override the chosen colour; any other stage returns the stored
        /// colour.
        /// </summary>
        public Color TaskColor
        {
            get
            {
                switch (this.Stage)
                {
                    case EProgressStage.Error:
                    case EProgressStage.Cancelled:
                        return DefaultTaskColors.CancelledTaskColor;
                    default:
                        return this.m_TaskColor;
                }
            }
            set
            {
                this.m_TaskColor = value;
                this.NotifyPropertyChanged("TaskColor");
            }
        }

        /// <summary>
        /// Builds a new WPF brush on each read, converting the System.Drawing colour channel by
        /// channel.
        /// </summary>
        public Brush TaskBrush
        {
            get { return new SolidColorBrush(System.Windows.Media.Color.FromArgb(TaskColor.A, TaskColor.R, TaskColor.G, TaskColor.B)); }
        }

        #endregion

        #region Per-Task Method

        /// <summary>
        /// The stage is forced to Cancelled only when a worker is attached, but CancelClicked is
        /// raised either way, which the panel forwards as its Clicked event.
        /// </summary>
        public void CancelTask()
        {
            if (this.Worker != null)
            {
                this.Worker.CancelAsync();
                this.Stage = EProgressStage.Cancelled;
            }

            CancelClicked?.Invoke();
        }

        /// <summary>
        /// Re-adding an existing name resets that subtask to Queued with zero progress, keeps its
        /// position and raises no count change. A new subtask is added on the dispatcher thread;
        /// Invoke blocks the caller until the add and the count event are done.
        /// </summary>
        public IBackgroundSubtaskItem AddSubtask(string taskName)
        {
            BackgroundSubtaskItem item = (BackgroundSubtaskItem)this.GetSubtask(taskName);

            if (item == null)
            {
                item = new BackgroundSubtaskItem(taskName)
                {
                    Stage = EProgressStage.Queued,
                    DisplayName = taskName,
                    Progress = 0.0f
                };

                item.StageUpdated += OnStageUpdated;

                if (this.m_Creator.Dispatcher.CheckAccess())
                {
                    this.SubtaskItems.Add(item);
                    this.TaskCountChanged?.Invoke(this, this.m_SubtaskItems.Count);
                }
                else
                {
                    this.m_Creator.Dispatcher.Invoke(new Action(() =>
                    {
                        this.SubtaskItems.Add(item);
                        this.TaskCountChanged?.Invoke(this, this.m_SubtaskItems.Count);
                    }));
                }
            }
            else
            {
                item.Stage = EProgressStage.Queued;
                item.DisplayName = taskName;
                item.Progress = 0.0f;
            }

            return item;
        }

        /// <summary>
        /// Matches names by comparing their hash codes and returns the first hit, or null.
        /// </summary>
        public IBackgroundSubtaskItem GetSubtask(string taskName)
        {
            try
            {
                return this.SubtaskItems.Where(x => x.Name.GetHashCode().Equals(taskName.GetHashCode())).FirstOrDefault();
            }
            catch (ArgumentNullException e)
            {
                return null;
            }
        }

        /// <summary>
        /// Removal always goes through a synchronous Dispatcher.Invoke, and the result is captured
        /// from inside the delegate. No TaskCountChanged is raised here.
        /// </summary>
        public bool RemoveSubtask(string taskName)
        {
            bool isRemoved = false;
            BackgroundSubtaskItem item = (BackgroundSubtaskItem)this.GetSubtask(taskName);

            if (item != null)
            {
                this.m_Creator.Dispatcher.Invoke(new Action(() =>
                {
                    isRemoved = this.SubtaskItems.Remove(item);
                }));
            }

            return isRemoved;
        }

        /// <summary>
        /// The subtask must be the same instance as one in this task's list. The previous active
        /// subtask is detached first, unless cancellation is pending. The new one becomes active
        /// and InProgress only if ListenTo accepts the worker.
        /// </summary>
        public bool ActivateSubtask(IBackgroundSubtaskItem subTask)
        {
            if (this.m_Worker != null)
            {
                BackgroundSubtaskItem item = this.SubtaskItems.Where(x => x == subTask).FirstOrDefault();

                if (item != null)
                {
                    if (!this.m_Worker.CancellationPending && this.m_CurrentActiveSubtask != null)
                    {
                        m_CurrentActiveSubtask.StopListening(this.m_Worker);
                        m_CurrentActiveSubtask = null;
                    }

                    if (item.ListenTo(this.m_Worker))
                    {
                        m_CurrentActiveSubtask = item;
                        m_CurrentActiveSubtask.Stage = EProgressStage.InProgress;

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return false;
        }

        public bool FinalizeSubtask(IBackgroundSubtaskItem subTask)
        {
            if (this.m_Worker != null)
            {
                BackgroundSubtaskItem item = this.SubtaskItems.Where(x => x == subTask).FirstOrDefault();

                if (item != null)
                {
                    // Detach before marking Finished. A subtask finished during cancellation keeps
                    // its current stage.
                    if (subTask == m_CurrentActiveSubtask)
                    {
                        m_CurrentActiveSubtask.StopListening(m_Worker);
                        m_CurrentActiveSubtask = null;
                    }

                    if (!m_Worker.CancellationPending)
                        item.Stage = EProgressStage.Finished;
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Linear count; Stage calls this up to three times per read.
        /// </summary>
        private int CountSubtaskStage(EProgressStage stage)
        {
            int count = 0;

            for (int i = 0; i < this.SubtaskItems.Count; i++)
            {
                if (this.SubtaskItems[i].Stage == stage)
                    count++;
            }

            return count;
        }

        /// <summary>
        /// Re-enters itself on the dispatcher thread when called from elsewhere, such as a worker
        /// thread. It moves the sender just ahead of the first earlier subtask whose stage value is
        /// lower than the new one, so higher stage values rise toward the front. For example, in
        /// [Queued, sender], a sender that becomes InProgress moves to index 0 if InProgress
        /// compares greater than Queued.
        /// </summary>
        private void OnStageUpdated(BackgroundSubtaskItem sender, EProgressStage stage)
        {
            if (!this.m_Creator.Dispatcher.CheckAccess())
            {
                this.m_Creator.Dispatcher.Invoke(new Action(() =>
                {
                    OnStageUpdated(sender, stage);
                }));
            }
            else
            {
                for (int i = 0; i < m_SubtaskItems.Count; i++)
                {
                    if (m_SubtaskItems[i] == sender)
                        break;

                    if (stage > m_SubtaskItems[i].Stage)
                    {
                        this.m_SubtaskItems.Remove(sender);
                        this.m_SubtaskItems.Insert(i, sender);

                        break;
                    }
                }

                // Once the task is no longer busy, its finish time is recorded and a null property
                // name tells WPF that every property may have changed.
                if (!this.IsBusy)
                {
                    this.FinishedTime = DateTime.Now;
                    this.NotifyPropertyChanged(null);
                }
                else
                    this.NotifyPropertyChanged("Stage");
            }
        }

        /// <summary>
        /// Also raises events for dependent computed properties. A Stage or TaskColor change
        /// re-raises TaskBrush and CancelVisibility, and IsCancellable re-raises CancelVisibility.
        /// A null name matches neither branch.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName]string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

            if (propertyName == "TaskColor" || propertyName == "Stage")
            {
                this.NotifyPropertyChanged("TaskBrush");
                this.NotifyPropertyChanged("CancelVisibility");
            }
            else if (propertyName == "IsCancellable")
            {
                this.NotifyPropertyChanged("CancelVisibility");
            }
        }

        private void OnTimer(object sender, EventArgs e)
        {
            // remove oldest
            this.RemoveOldest();
        }

        /// <summary>
        /// Scans from the front and stops at the first busy subtask, so finished items behind a
        /// busy one wait. Removing at i leaves i unchanged, because the next item shifts into that
        /// slot. With the default 10 s and 200 ms ticks, a subtask is dropped within about 0.2 s of
        /// reaching 10 s since finishing.
        /// </summary>
        private void RemoveOldest()
        {
            DateTime now = DateTime.Now;

            for (int i = 0; i < this.m_SubtaskItems.Count;)
            {
                if (this.m_SubtaskItems[i].IsBusy)
                    break;

                if ((now - this.m_SubtaskItems[i].FinishedTime).TotalSeconds >= SubtaskRemainTime)
                {
                    this.m_SubtaskItems.RemoveAt(i);
                    this.TaskCountChanged?.Invoke(this, this.m_SubtaskItems.Count);
                }
                else
                    i++;
            }
        }
    }
}
