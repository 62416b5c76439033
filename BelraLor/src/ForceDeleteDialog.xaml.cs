/*
 * A modal window that lists the items depending on a template and offers a force-delete button
 * that unlocks only after a countdown. The static ShowDialog fills the title, messages and list,
 * shows the window, stops the timer once it closes, and returns Result. The constructor starts a
 * System.Timers.Timer that ticks every 100 ms. Each tick is sent to the UI thread through the
 * Dispatcher, advances the elapsed count and moves the progress bar from 0 toward 1. Result stays
 * Cancel unless the user answers Yes to a second confirmation prompt.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace BelraLor
{
    /// <summary>
    /// Interaction logic for ForceDeleteDialog.xaml
    /// </summary>
    public partial class ForceDeleteDialog : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Tick period in milliseconds, and also the amount added to the elapsed count on each
        /// tick, so with WaitTime 5000 the button unlocks after 50 ticks.
        /// </summary>
        private static int s_TickInterval = 100;

        /// <summary>
        /// Each tick reads this value, so changing it while the countdown runs changes when the
        /// button unlocks.
        /// </summary>
        public int WaitTime {get; set;} = 5000;
        public Timer m_Timer;
        private int m_ElapsedMilliseconds;

        private string m_Message = "Failed to delete template because the following templates depend on it:";

        public string ConfirmationMessage { get; set; } = "Are you sure you want to delete this template and all referencing/inheriting templates?";

        public event PropertyChangedEventHandler PropertyChanged;

        public ForceDeleteDialog()
        {
            DataContext = this;
            DependencyList = new ObservableCollection<string>();
            // Closing the window by any path other than the force-delete confirmation reports
            // Cancel.
            Result = EForceDeleteDialogResult.EForceDeleteDialogResult_Cancel;

            InitializeComponent();

            m_ForceDeleteButton.IsEnabled = false;
            // The range is 0 to 1 because each tick sets the bar to a fraction of WaitTime.
            m_ProgressBar.Minimum = 0;
            m_ProgressBar.Maximum = 1;

            m_ElapsedMilliseconds = 0;

            m_Timer = new Timer();
            m_Timer.Interval = s_TickInterval;
            m_Timer.Elapsed += OnTimerElapsed;
            m_Timer.AutoReset = true;
            m_Timer.Start();
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread, and WPF controls may only be touched on the
            // dispatcher thread.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Clamped so the fraction never passes 1; for example, 4900 + 100 gives 5000 and a
                // value of 1.0.
                m_ElapsedMilliseconds = Math.Min(WaitTime, m_ElapsedMilliseconds + s_TickInterval);
                m_ProgressBar.Value = m_ElapsedMilliseconds / (double)WaitTime;

                if (m_ElapsedMilliseconds >= WaitTime)
                {
                    // With AutoReset on, the timer would otherwise keep ticking after the
                    // countdown ends.
                    m_ForceDeleteButton.IsEnabled = true; m_Timer.Stop();
                }
            }));
        }

        public ObservableCollection<string> DependencyList { get; private set; }

        public string Message
        {
            get { return m_Message; }
            set
            {
                if (m_Message != value)
                {
                    m_Message = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public EForceDeleteDialogResult Result { get; private set; }

        private void ForceDeleteClick(Object sender, RoutedEventArgs e)
        {
            // A No answer closes the whole dialog with Cancel rather than returning to it.
            MessageBoxResult result = MessageBox.Show(this.ConfirmationMessage, "Force Delete", MessageBoxButton.YesNo);

            if (result == MessageBoxResult.Yes)
            {
                Result = EForceDeleteDialogResult.EForceDeleteDialogResult_DeleteAll;
            }
            else
            {
                Result = EForceDeleteDialogResult.EForceDeleteDialogResult_Cancel;
            }

            Close();
        }

        private void CancelClick(Object sender, RoutedEventArgs e)
        {
            Result = EForceDeleteDialogResult.EForceDeleteDialogResult_Cancel;
            Close();
        }

        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Blocks until the window closes; list must not be null because it is enumerated.
        /// </summary>
        public static EForceDeleteDialogResult ShowDialog(string title, string message, string forceDeleteMessage, List<string> list)
        {
            ForceDeleteDialog dialog = new ForceDeleteDialog();

            dialog.Title = title;
            dialog.Message = message;
            dialog.ConfirmationMessage = forceDeleteMessage;

            foreach (string item in list)
            {
                dialog.DependencyList.Add(item);
            }

            dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            dialog.ShowDialog();

            // The window may close before the countdown ends, so the timer is stopped here to end
            // further ticks.
            dialog.m_Timer.Stop();

            return dialog.Result;
        }
    }
}
