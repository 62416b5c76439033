using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using AlnoTix;

namespace MessagePlugin.AsyncTaskPanel
{
    /// <summary>
    /// One step of a background task row. While it listens to the task's worker, the worker's
    /// progress reports and completion drive its progress and stage.
    /// </summary>
    public class BackgroundSubtaskItem : IBackgroundSubtaskItem, INotifyPropertyChanged
    {
        EProgressStage m_Stage = EProgressStage.Queued;
        string m_DisplayName = "";
        bool m_IsIndeterminate;
        float m_Progress;

        internal event StageUpdatedHandler<BackgroundSubtaskItem> StageUpdated;
        public event PropertyChangedEventHandler PropertyChanged;

        internal BackgroundSubtaskItem(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }

        public string DisplayName
        {
            get { return this.m_DisplayName; }
            set
            {
                this.m_DisplayName = value;
                this.NotifyPropertyChanged();
            }
        }

        public bool IsIndeterminate
        {
            get { return this.m_IsIndeterminate; }
            set
            {
                this.m_IsIndeterminate = value;
                this.NotifyPropertyChanged();
            }
        }

        public float Progress
        {
            get { return this.m_Progress; }
            set
            {
                this.m_Progress = Math.Min(Math.Max(value, 0.0f), 1.0f);
                this.NotifyPropertyChanged();
                this.NotifyPropertyChanged("ProgressPercentage");
            }
        }

        public int ProgressPercentage
        {
            get { return (int)(this.Progress * 100.0f); }
            set { this.Progress = value / 100.0f; }
        }

        public EProgressStage Stage
        {
            get { return this.m_Stage; }
            set
            {
                bool changed = this.m_Stage != value;
                this.m_Stage = value;

                // The time a subtask stopped decides when the task's timer drops it.
                if (!this.IsBusy)
                {
                    this.FinishedTime = DateTime.Now;
                }

                this.NotifyPropertyChanged();
                this.NotifyPropertyChanged("IsBusy");
                if (changed)
                {
                    this.StageUpdated?.Invoke(this, value);
                }
            }
        }

        public bool IsBusy
        {
            get { return this.Stage == EProgressStage.Queued || this.Stage == EProgressStage.OnHold || this.Stage == EProgressStage.InProgress; }
        }

        internal DateTime FinishedTime { get; set; }

        /// <summary>
        /// Follows the worker's progress and completion until StopListening. Returns false without a
        /// worker.
        /// </summary>
        internal bool ListenTo(BackgroundWorker worker)
        {
            if (worker == null)
            {
                return false;
            }

            worker.ProgressChanged += this.OnProgressChanged;
            worker.RunWorkerCompleted += this.OnRunWorkerCompleted;
            return true;
        }

        internal void StopListening(BackgroundWorker worker)
        {
            if (worker != null)
            {
                worker.ProgressChanged -= this.OnProgressChanged;
                worker.RunWorkerCompleted -= this.OnRunWorkerCompleted;
            }
        }

        private void OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.ProgressPercentage = e.ProgressPercentage;
        }

        private void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.StopListening(sender as BackgroundWorker);

            if (e.Cancelled)
                this.Stage = EProgressStage.Cancelled;
            else if (e.Error != null)
                this.Stage = EProgressStage.Error;
            else
                this.Stage = EProgressStage.Finished;
        }

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
