/*
 * Backs the publish dialog as its own data context. Bindable properties describe the project, the
 * running task and its progress, and each setter raises PropertyChanged only when the value
 * changes, queued through the window's Dispatcher. The button handlers forward clicks to the
 * PublishClicked and CancelTaskClicked events, so the handlers of those events do the actual work.
 * While IsPublishing is true the window refuses to close. The remaining methods read or write the
 * target, visibility and feature-tag controls directly, so they need InitializeComponent to have
 * run first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.Runtime.CompilerServices;

namespace EoCPluginCSharp
{
    /// <summary>
    /// Interaction logic for PublishWindow.xaml
    /// </summary>
    public partial class PublishWindow : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Created empty in the constructor. The setter is private and raises no notification, so
        /// callers edit the collection's contents rather than replace it.
        /// </summary>
        public ObservableCollection<EPublishTag> ProjectTags { get; private set; }

        private string m_ProjectThumbnailPath;
        public string ProjectThumbnailPath
        {
            get
            {
                return m_ProjectThumbnailPath;
            }
            set
            {
                // Equal values return early, so assigning the same path again raises no
                // notification; every setter below uses the same guard.
                if (m_ProjectThumbnailPath != value)
                {
                    m_ProjectThumbnailPath = value;
                    NotifyPropertyChanged("ProjectThumbnailPath");
                }
            }
        }

        private string m_ProjectTitle;
        public string ProjectTitle
        {
            get
            {
                return m_ProjectTitle;
            }
            set
            {
                if (m_ProjectTitle != value)
                {
                    m_ProjectTitle = value;
                    NotifyPropertyChanged("ProjectTitle");
                }
            }
        }

        private string m_ProjectDescription;
        public string ProjectDescription
        {
            get
            {
                return m_ProjectDescription;
            }
            set
            {
                if (m_ProjectDescription != value)
                {
                    m_ProjectDescription = value;
                    NotifyPropertyChanged("ProjectDescription");
                }
            }
        }

        private string m_TaskName;
        public string TaskName
        {
            get
            {
                return m_TaskName;
            }
            set
            {
                if(m_TaskName != value)
                {
                    m_TaskName = value;
                    NotifyPropertyChanged("TaskName");
                }
            }
        }

        private string m_TaskDescription;
        public string TaskDescription
        {
            get
            {
                return m_TaskDescription;
            }
            set
            {
                if(m_TaskDescription != value)
                {
                    m_TaskDescription = value;
                    NotifyPropertyChanged("TaskDescription");
                }
            }
        }

        private bool m_IsIndeterminate;
        public bool IsIndeterminate
        {
            get
            {
                return m_IsIndeterminate;
            }
            set
            {
                if(m_IsIndeterminate != value)
                {
                    m_IsIndeterminate = value;
                    NotifyPropertyChanged("IsIndeterminate");
                }
            }
        }

        private bool m_UpdateDescription;
        public bool UpdateDescription
        {
            get
            {
                return m_UpdateDescription;
            }
            set
            {
                if (m_UpdateDescription != value)
                {
                    m_UpdateDescription = value;
                    NotifyPropertyChanged("UpdateDescription");
                }
            }
        }

        private bool m_IsPublishing;
        public bool IsPublishing
        {
            get
            {
                return m_IsPublishing;
            }
            set
            {
                if(m_IsPublishing != value)
                {
                    m_IsPublishing = value;
                    NotifyPropertyChanged("IsPublishing");
                }
            }
        }

        private bool m_IsUpdate;
        public bool IsUpdate
        {
            get { return m_IsUpdate; }
            set
            {
                if (m_IsUpdate != value)
                {
                    m_IsUpdate = value;
                    NotifyPropertyChanged("IsUpdate");
                }
            }
        }

        /// <summary>
        /// Stored as a fraction, and the getter scales it to a percentage, so a stored 0.25 reads
        /// back as 25.
        /// </summary>
        private double m_TaskProgress;
        public double TaskProgress
        {
            get
            {
                return m_TaskProgress*100f;
            }
            set
            {
                // The check compares the incoming value with the unscaled stored fraction, so
                // callers assign the fraction, not the percentage.
                if(m_TaskProgress != value)
                {
                    m_TaskProgress = value;
                    NotifyPropertyChanged("TaskProgress");
                }
            }
        }

        private bool m_IsPublishInterruptable;
        public bool IsPublishInterruptable
        {
            get
            {
                return m_IsPublishInterruptable;
            }
            set
            {
                if(m_IsPublishInterruptable != value)
                {
                    m_IsPublishInterruptable = value;
                    NotifyPropertyChanged("IsPublishInterruptable");
                }
            }
        }

        private bool m_CanPublishToSteamWorkshop;
        public bool CanPublishToSteamWorkshop
        {
            get
            {
                return m_CanPublishToSteamWorkshop;
            }
            set
            {
                if(m_CanPublishToSteamWorkshop != value)
                {
                    m_CanPublishToSteamWorkshop = value;
                    // Called on every change, but it only touches the controls when the new value
                    // is false.
                    SteamWorkshopConnectionChanged();
                    NotifyPropertyChanged("CanPublishToSteamWorkshop");
                }
            }
        }

        /// <summary>
        /// Both events carry no arguments, so a handler must read the form through the properties
        /// and the Get methods below.
        /// </summary>
        public event Action PublishClicked;
        public event Action CancelTaskClicked;

        public PublishWindow()
        {
            ProjectTags = new ObservableCollection<EPublishTag>();
            // Setters given values equal to the defaults (false, 0.0) return early and raise
            // nothing. TaskName changes from null to empty, so it queues one notification.
            TaskName = String.Empty;
            IsPublishing = false;
            IsIndeterminate = false;
            UpdateDescription = false;
            IsPublishInterruptable = false;
            // Assigned to the field rather than the property, so neither a notification nor
            // SteamWorkshopConnectionChanged is triggered during construction.
            m_CanPublishToSteamWorkshop = true;
            IsUpdate = false;
            TaskProgress = 0.0;
            // Set before InitializeComponent so the bindings declared in the markup resolve
            // against this window as it loads.
            this.DataContext = this;
            InitializeComponent();
        }

        /// <summary>
        /// Only acts when the value has become false, checking the local-target control. Becoming
        /// true leaves the current target selection as it is.
        /// </summary>
        private void SteamWorkshopConnectionChanged()
        {
            if (!CanPublishToSteamWorkshop)
            {
                m_PublishTargetLocal.IsChecked = true;
            }
        }

        private void PublishClick(object sender, RoutedEventArgs e)
        {
            // With no subscriber the click does nothing.
            if(PublishClicked != null)
            {
                PublishClicked();
            }
        }

        private void CancelTaskClick(object sender, RoutedEventArgs e)
        {
            if(CancelTaskClicked != null)
            {
                CancelTaskClicked();
            }
        }

        /// <summary>
        /// Setting e.Cancel keeps the window open. The message box blocks until it is dismissed,
        /// and closing is allowed again once IsPublishing is cleared.
        /// </summary>
        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(IsPublishing)
            {
                MessageBox.Show("Cannot close publishing window while publishing!");
                e.Cancel = true;
            }
        }

        #region TargetPlatforms

        /// <summary>
        /// Checks only the control matching the value and unchecks nothing itself. A value outside
        /// the three cases leaves every control as it was.
        /// </summary>
        public void SetSelectedWorkshopVisibility(EWorkshopVisibility visibility)
        {
            switch(visibility)
            {
                case EWorkshopVisibility.EWorkshopVisibility_FriendsOnly:
                    m_WorkshopVisibilityFriendsOnly.IsChecked = true;
                    break;
                case EWorkshopVisibility.EWorkshopVisibility_Private:
                    m_WorkshopVisibilityPrivate.IsChecked = true;
                    break;
                case EWorkshopVisibility.EWorkshopVisibility_Public:
                    m_WorkshopVisibilityPublic.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Tests in precedence order, Public and then FriendsOnly, and falls back to Private, so
        /// Private is also the result when no control is checked. Reading IsChecked.Value throws
        /// InvalidOperationException if a control is in its null state.
        /// </summary>
        public EWorkshopVisibility GetSelectedWorkshopVisibility()
        {
            if (m_WorkshopVisibilityPublic.IsChecked.Value)
            {
                return EWorkshopVisibility.EWorkshopVisibility_Public;
            }

            if(m_WorkshopVisibilityFriendsOnly.IsChecked.Value)
            {
                return EWorkshopVisibility.EWorkshopVisibility_FriendsOnly;
            }

            return EWorkshopVisibility.EWorkshopVisibility_Private;
        }

        /// <summary>
        /// Any state other than the Steam control being checked yields Local.
        /// </summary>
        public EPublishTarget GetSelectedPublishTarget()
        {
            if (m_PublishTargetSteam.IsChecked.Value)
            {
                return EPublishTarget.EPublishTarget_SteamWorkshop;
            }

            return EPublishTarget.EPublishTarget_Local;
        }

        #endregion

        #region WorkshopTags

        /// <summary>
        /// Writes all sixteen controls, so a tag absent from the set is unchecked rather than left
        /// as it was, and tags must not be null. Example: a set holding only Maps and Skills leaves
        /// exactly those two checked.
        /// </summary>
        public void SetSelectedWorkshopFeatureTags(HashSet<EWorkshopFeatureTags> tags)
        {
            m_ArmorsTag.IsChecked = tags.Contains(EWorkshopFeatureTags.Armors);
            m_BalancingStatsTag.IsChecked = tags.Contains(EWorkshopFeatureTags.BalancingStats);
            m_ClassesTag.IsChecked = tags.Contains(EWorkshopFeatureTags.Classes);
            m_CompanionsTag.IsChecked = tags.Contains(EWorkshopFeatureTags.Companions);
            m_ConsumablesTag.IsChecked = tags.Contains(EWorkshopFeatureTags.Consumables);
            m_MapsTag.IsChecked = tags.Contains(EWorkshopFeatureTags.Maps);
            m_OriginsTag.IsChecked = tags.Contains(EWorkshopFeatureTags.Origins);
            m_OverhaulsTag.IsChecked = tags.Contains(EWorkshopFeatureTags.Overhauls);
            m_QualityOfLifeTag.IsChecked = tags.Contains(EWorkshopFeatureTags.QualityOfLife);
            m_QuestsTag.IsChecked = tags.Contains(EWorkshopFeatureTags.Quests);
            m_RacesTag.IsChecked = tags.Contains(EWorkshopFeatureTags.Races);
            m_RunesBoostsTag.IsChecked = tags.Contains(EWorkshopFeatureTags.RunesBoosts);
            m_SkillsTag.IsChecked = tags.Contains(EWorkshopFeatureTags.Skills);
            m_UtilityTag.IsChecked = tags.Contains(EWorkshopFeatureTags.Utility);
            m_VisualOverridesTag.IsChecked = tags.Contains(EWorkshopFeatureTags.VisualOverrides);
            m_WeaponsTag.IsChecked = tags.Contains(EWorkshopFeatureTags.Weapons);
        }

        /// <summary>
        /// Builds a new list on each call, in the fixed order of the checks below, and the list is
        /// empty when nothing is checked. Putting the result into a HashSet and passing it to
        /// SetSelectedWorkshopFeatureTags restores the same checked controls.
        /// </summary>
        public List<EWorkshopFeatureTags> GetSelectedWorkshopFeatureTags()
        {
            List<EWorkshopFeatureTags> featureTags = new List<EWorkshopFeatureTags>();

            if(m_ArmorsTag.IsChecked.Value)
            {
                featureTags.Add(EWorkshopFeatureTags.Armors);
            }
            if(m_BalancingStatsTag.IsChecked.Value)
            {
                featureTags.Add(EWorkshopFeatureTags.BalancingStats);
            }
            if(m_ClassesTag.IsChecked.Value)
            {
                featureTags.Add(EWorkshopFeatureTags.Classes);
            }
            if(m_CompanionsTag.IsChecked.Value)
            {
                featureTags.Add(EWorkshopFeatureTags.Companions);
            }
            if(m_ConsumablesTag.IsChecked.Value)
            {
                featureTags.Add(EWorkshopFeatureTags.Consumables);
            }
            if(m_MapsTag.IsChecked.Value)
            {
                featureTags.Add(EWorkshopFeatureTags.Maps);
            }
            if(m_OriginsTag.IsChecked.Value)
            {
                featureTags.Add(EWorkshopFeatureTags.Origins);
            }
            if(m_OverhaulsTag.IsChecked.Value)
            {
                featureTags.Add(EWorkshopFeatureTags.Overhauls);
            }
            if(m_QualityOfLifeTag.IsChecked.Value)
            {
                featureTags.Add(EWorkshopFeatureTags.QualityOfLife);
            }
            if(m_QuestsTag.IsChecked.Value)
            {
                featureTags.Add(EWorkshopFeatureTags.Quests);
            }
            if(m_RacesTag.IsChecked.Value)
            {
                featureTags.Add(EWorkshopFeatureTags.Races);
            }
            if(m_RunesBoostsTag.IsChecked.Value)
            {
                featureTags.Add(EWorkshopFeatureTags.RunesBoosts);
            }
            if(m_SkillsTag.IsChecked.Value)
            {
                featureTags.Add(EWorkshopFeatureTags.Skills);
            }
            if(m_UtilityTag.IsChecked.Value)
            {
                featureTags.Add(EWorkshopFeatureTags.Utility);
            }
            if(m_VisualOverridesTag.IsChecked.Value)
            {
                featureTags.Add(EWorkshopFeatureTags.VisualOverrides);
            }
            if (m_WeaponsTag.IsChecked.Value)
            {
                featureTags.Add(EWorkshopFeatureTags.Weapons);
            }

            return featureTags;
        }

        #endregion
        
        /// <summary>
        /// Queues the event with BeginInvoke instead of raising it inline. Setters may therefore
        /// run on a worker thread while the handlers still run on the window's UI thread, after the
        /// setter has returned. The handler list is read when the queued action runs, not when the
        /// property changes.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }));
        }
    }
}
