/*
 * A WPF panel that lists named BackgroundTaskItems and is its own binding DataContext. The
 * IBackgroundTaskHost members marshal each call onto the panel's dispatcher and delegate to the
 * internal versions. A task leaves the list when it reports zero subtasks. PanelVisibility is
 * re-notified after every add or remove, so the panel collapses when empty. Both a mouse click and
 * a task's cancel are surfaced through the Clicked event.
 */
using AlnoTix;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

namespace MessagePlugin
{
    public delegate void ClickedEvent();
}

namespace MessagePlugin.AsyncTaskPanel
{
    /// <summary>
    /// Interaction logic for BackgroundTaskPanel.xaml
    /// </summary>
    public partial class BackgroundTaskPanel : UserControl, INotifyPropertyChanged, IBackgroundTaskHost
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event ClickedEvent Clicked;

        public ObservableCollection<BackgroundTaskItem> TaskItems
        {
            get { return this.m_TaskItems; }
        }

        /// <summary>
        /// Bound by the view and changed only on the panel's dispatcher thread.
        /// </summary>
        private ObservableCollection<BackgroundTaskItem> m_TaskItems = new ObservableCollection<BackgroundTaskItem>();
        
        public BackgroundTaskPanel()
        {
            this.InitializeComponent();
            this.DataContext = this;
        }

        public Visibility PanelVisibility
        {
            get { return this.TaskItems.Count > 0 ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Reuses an existing task with a matching name. A new task gets this panel as its
        /// dispatcher owner, so its timer and collection changes run on the panel's UI thread.
        /// </summary>
        internal IBackgroundTaskItem AddTask(string itemName)
        {
            BackgroundTaskItem item = this.GetTask(itemName);

            if (item == null)
            {
                item = new BackgroundTaskItem(this, itemName)
                {
                    DisplayName = itemName
                };

                item.TaskCountChanged += OnSubtaskCountChanged;
                item.CancelClicked += InvokeClicked;

                this.m_TaskItems.Add(item);
                this.NotifyPropertyChanged("PanelVisibility");
            }

            return item;
        }

        internal BackgroundTaskItem GetTask(string itemName)
        {
            try
            {
                // Finds the task by comparing name hash codes, taking the first hit or null.
                return this.m_TaskItems.Where(x => x.Name.GetHashCode().Equals(itemName.GetHashCode())).FirstOrDefault();
            }
            catch (ArgumentNullException e)
            {
                return null;
            }
        }

        internal bool RemoveTask(string itemName)
        {
            BackgroundTaskItem item = this.GetTask(itemName);

            if (item != null)
            {
                bool isRemoved = this.m_TaskItems.Remove(item);
                this.NotifyPropertyChanged("PanelVisibility");
                return isRemoved;
            }

            return false;
        }

        IBackgroundTaskItem IBackgroundTaskHost.AddTask(string taskName)
        {
            // Invoke blocks until the add runs on the UI thread and returns its result, so any
            // thread can call it.
            return this.Dispatcher.Invoke(() => this.AddTask(taskName));
        }

        IBackgroundTaskItem IBackgroundTaskHost.GetTask(string taskName)
        {
            return this.Dispatcher.Invoke(() => this.GetTask(taskName));
        }

        bool IBackgroundTaskHost.RemoveTask(string taskName)
        {
            return this.Dispatcher.Invoke(() => this.RemoveTask(taskName));
        }

        /// <summary>
        /// A count of zero arrives only after RemoveOldest empties the task, because AddSubtask
        /// always reports at least one; that path runs on the dispatcher thread.
        /// </summary>
        private void OnSubtaskCountChanged(BackgroundTaskItem sender, int taskCount)
        {
            if (taskCount <= 0)
            {
                this.m_TaskItems.Remove(sender);
                this.NotifyPropertyChanged("PanelVisibility");
            }
        }
        
        private void NotifyPropertyChanged([CallerMemberName]string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Turns a mouse click on the panel into the Clicked event, the same path a task's cancel
        /// takes.
        /// </summary>
        private void MouseClick(object sender, MouseButtonEventArgs e)
        {
            this.InvokeClicked();
        }

        private void InvokeClicked()
        {
            this.Clicked?.Invoke();
        }
    }
}
