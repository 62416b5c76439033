/*
 * The top-level "Quests" node that lists dummy quest categories and filters them by text on a
 * BackgroundWorker. The filter sets visibility and expansion for categories, quests and quest
 * states. Setting FilterText starts a search, or cancels the one that is running. When the worker
 * finishes, OnSearchCompleted either restarts with the latest text or rebuilds VisibleItems down
 * the tree. SearchWorker is non-null exactly while a search is running, and Reload does nothing
 * during that time.
 */
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using Journal.JournalEditor.MVVM.ViewModels.Types;
using AlnoTix;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using JournalDataModel = EoCPlugin.JournalDataModel;

namespace Journal.JournalEditor.MVVM.ViewModels.Journal.Quest
{
    public sealed class JournalDummyQuestCategoryContainer : AbstractContainerItemViewModel
    {
        #region Variables

        public JournalProject Owner { get; }
        public JournalDataModel.JournalDummyQuestCategoryContainer Model { get; }
        /// <summary>
        /// Items keeps insertion order. The name-sorted, filtered view that is shown comes from
        /// VisibleItems.
        /// </summary>
        public ObservableCollection<JournalDummyQuestCategory> Items { get; }

        #endregion

        #region Properties

        public override string Name => "Quests";

        private List<JournalDummyQuestCategory> m_VisibleItems;
        /// <summary>
        /// UpdateVisibleItems assigns a new list each time, so the reference check in the setter
        /// passes and PropertyChanged is raised on every rebuild.
        /// </summary>
        public List<JournalDummyQuestCategory> VisibleItems
        {
            get => m_VisibleItems;
            private set
            {
                if (m_VisibleItems != value)
                {
                    m_VisibleItems = value;
                    OnPropertyChanged(nameof(VisibleItems));
                }
            }
        }

        private string m_FilterText;
        /// <summary>
        /// The setter calls StartSearch before it raises PropertyChanged. While a search is
        /// running, the call only cancels it, and the completion handler then restarts with the
        /// FilterText current at that moment.
        /// </summary>
        public string FilterText
        {
            get => m_FilterText;
            set
            {
                if (m_FilterText != value)
                {
                    m_FilterText = value;
                    StartSearch(FilterText);
                    OnPropertyChanged(nameof(FilterText));
                }
            }
        }

        private double m_FilterProgress;
        /// <summary>
        /// Holds a percentage from the worker's ReportProgress, from 0 to 100. It is reset to 0
        /// when a search starts and when it completes.
        /// </summary>
        public double FilterProgress
        {
            get => m_FilterProgress;
            set
            {
                if (m_FilterProgress != value)
                {
                    m_FilterProgress = value;
                    OnPropertyChanged(nameof(FilterProgress));
                }
            }
        }

        private bool m_SortByObjectivePriority;
        /// <summary>
        /// A change calls UpdateSort, which makes every quest's state container under every
        /// category re-sort itself.
        /// </summary>
        public bool SortByObjectivePriority
        {
            get => m_SortByObjectivePriority;
            set
            {
                if (m_SortByObjectivePriority != value)
                {
                    m_SortByObjectivePriority = value;
                    UpdateSort();
                    OnPropertyChanged(nameof(SortByObjectivePriority));
                }
            }
        }

        #endregion
        #region Editor Interaction

        /// <summary>
        /// Unlike the other containers, this Page has a public setter, so code outside this class
        /// can attach or detach the page as well as OpenEditor and CloseEditor.
        /// </summary>
        public JournalQuestPage Page { get; set; }

        #endregion

        #region Construction

        /// <summary>
        /// The backing fields are written directly so that setting the initial filter text does not
        /// start a search during construction.
        /// </summary>
        public JournalDummyQuestCategoryContainer(JournalProject owner, JournalDataModel.JournalDummyQuestCategoryContainer model) : base(model)
        {
            Owner = owner;
            Model = model;
            Items = new ObservableCollection<JournalDummyQuestCategory>();

            m_FilterText = string.Empty;
            m_FilterProgress = 0.0;

            // Populate quests
            model.Items.Values.ToList().Select((JournalDataModel.JournalDummyQuestCategory dmDummyContainer) =>
            {
                return new JournalDummyQuestCategory(this, dmDummyContainer) as JournalDummyQuestCategory;
            }).ToList().ForEach(Items.Add);
            // The handler below is attached only after the first population. The initial adds
            // therefore do not each rebuild VisibleItems; one non-recursive rebuild runs here
            // instead.
            UpdateVisibleItems(false);

            IsExpanded = true;

            // Fields
            Items.CollectionChanged += delegate (object sender, NotifyCollectionChangedEventArgs e)
            {
                // Every add, remove or clear rebuilds the category list without recursing. The
                // quest containers keep their own visible lists until a recursive update runs.
                UpdateVisibleItems(false);
            };
        }

        #endregion

        #region IJournalItem

        /// <summary>
        /// Selects an open page, or asks the project's page set to open one. If the page cannot be
        /// opened or has another type, Page stays null, an error is posted and false is returned.
        /// </summary>
        public override bool OpenEditor()
        {
            if (Page != null)
            {
                Page.IsSelected = true;
                return true;
            }

            Page = Owner.Owner.Owner.Pages.OpenPage(this) as JournalQuestPage;
            if (Page == null)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage($"[JournalQuest] Failed to open editor tab for {Name}");
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Page is cleared only when its owner accepts the close. Otherwise it stays set and false
        /// is returned.
        /// </summary>
        public override bool CloseEditor()
        {
            if (Page != null)
            {
                if (Page.Owner.ClosePage(Page))
                {
                    Page = null;
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Container

        /// <summary>
        /// The method returns without any signal while a search runs, so callers cannot tell that
        /// the reload was skipped. Clear and each Add raise CollectionChanged on the
        /// ObservableCollection, so VisibleItems is rebuilt once for every change. The overview
        /// quest container is reloaded afterwards so that it reflects the new categories.
        /// </summary>
        public void Reload()
        {
            // Requesting reload while we are searching could cause problems
            if (SearchWorker != null)
            {
                return;
            }

            // Populate quests
            Items.Clear();
            Model.Items.Values.ToList().Select((JournalDataModel.JournalDummyQuestCategory dmDummyContainer) =>
            {
                return new JournalDummyQuestCategory(this, dmDummyContainer) as JournalDummyQuestCategory;
            }).ToList().ForEach(Items.Add);

            // Needed to update Quest Container too
            Owner.OverviewQuestContainer.Reload();
        }

        /// <summary>
        /// Keeps only the categories marked IsVisible and sorts them with string.CompareTo on Name.
        /// If recursive is true, only the visible categories pass the update on to their quest
        /// containers; hidden categories keep stale quest lists.
        /// </summary>
        public void UpdateVisibleItems(bool recursive)
        {
            VisibleItems = Items.ToList().Where(category => category.IsVisible).ToList();

            // Update last built - this is rather ugly, but WPF features some serious mess in how they achieve sorting and Convert
            // or CollectionViewSource are not available for us
            VisibleItems.Sort((category1, category2) =>
            {
                return category1.Name.CompareTo(category2.Name);
            });

            // Update quests
            if (recursive)
            {
                VisibleItems.ForEach(delegate (JournalDummyQuestCategory category)
                {
                    category.Container.UpdateVisibleItems(recursive);
                });
            }
        }

        public override void SearchFields(JournalFieldSearchParameters searchParameters, JournalFieldSearchResult searchResult)
        {
            // In this case we should not search fields, as a dummy category is not supposed to exist in that way.
        }

        #endregion

        #region Searchbar

        /// <summary>
        /// Non-null from StartSearch until the matching completion handler runs. OnSearchCompleted
        /// ignores completions from any other worker.
        /// </summary>
        private BackgroundWorker SearchWorker { get; set; }

        /// <summary>
        /// Flattens every quest of every category into its state container and re-sorts each one.
        /// Categories and quests themselves are not re-sorted here.
        /// </summary>
        private void UpdateSort()
        {
            foreach (JournalQuestStateContainer container in from container in (from dqc in Items
                                                                                from jqs in dqc.Container.Items
                                                                                select jqs).Select(new Func<JournalQuest, JournalQuestStateContainer>((JournalQuest jqs) => { return jqs.Container; }))
                                                             select container)
            {
                container.UpdateSort();
            }
        }

        /// <summary>
        /// The argument is used only when a new worker starts. A cancel request ignores it, and the
        /// restart reads FilterText instead. Example: typing "a" then "b" quickly starts a search
        /// for "a"; "b" cancels it, and the completion handler starts a new one for "ab".
        /// </summary>
        private void StartSearch(string searchString)
        {
            if (SearchWorker == null)
            {
                FilterProgress = 0;

                SearchWorker = new BackgroundWorker()
                {
                    WorkerSupportsCancellation = true,
                    WorkerReportsProgress = true
                };
                SearchWorker.DoWork += OnPerformSearchAsync;
                SearchWorker.ProgressChanged += OnSearchProgressChanged;
                SearchWorker.RunWorkerCompleted += OnSearchCompleted;

                SearchWorker.RunWorkerAsync(searchString);
            }
            else
            {
                SearchWorker.CancelAsync();
            }
        }

        #region Async Task

        /// <summary>
        /// Runs on the worker thread and writes visibility and expansion straight onto the view
        /// models. The text to filter for arrives as the worker argument.
        /// </summary>
        private void OnPerformSearchAsync(object sender, DoWorkEventArgs e)
        {
            string searchString = e.Argument as string;
            if (searchString == null)
            {
                e.Result = null;
                return;
            }

            BackgroundWorker worker = sender as BackgroundWorker;
            if (worker == null)
            {
                e.Result = null;
                return;
            }
            // The result is set before the work starts; a cancelled run is marked with e.Cancel
            // instead, and the completion handler then starts a new search.
            e.Result = searchString;

            // Limit update report to 100%
            int progressCounter = 0;
            // Counts every quest in every category and uses the total as the progress denominator.
            // Example: with 200 quests, the 100th quest reports (int)(99/200*100) = 49. With zero
            // quests the loops never report, so there is no division by zero.
            int questCount = 0;
            Items.ToList().ForEach((JournalDummyQuestCategory dummyCategory) => { questCount += dummyCategory.Container.Items.Count; });

            // Default is every category and quest gets shown
            if (string.IsNullOrWhiteSpace(FilterText))
            {
                // Empty filter text resets everything. Every state, state container, quest and
                // category becomes visible, quests are collapsed and categories are expanded.
                foreach (JournalDummyQuestCategory categoryVisibility in Items)
                {
                    foreach (JournalQuest questVisibility in categoryVisibility.Container.Items)
                    {
                        // Break when canceled
                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }

                        questVisibility.Container.Items.ToList().ForEach((JournalQuestState questState) => questState.IsVisible = true);
                        questVisibility.Container.IsVisible = true;
                        questVisibility.IsExpanded = false;
                        questVisibility.IsVisible = true;

                        // Report progress; throttle the calls because we're on a UI thread
                        worker.ReportProgress((int)(((float)progressCounter++) / questCount * 100));

                        // We have to do this to ensure every 100 calls isn't rounded to 99.... :/
                        Thread.Sleep(1);
                    }
                    // The category is set only after all of its quests are done, so a cancellation
                    // partway through can leave it with its earlier values.
                    categoryVisibility.IsExpanded = categoryVisibility.IsVisible
                        = categoryVisibility.Container.IsVisible = true;
                }
            }
            else
            {
                // Determine what to filter for
                TextFilter generalFilter = new TextFilter();
                TextFilter categoryFilter = new TextFilter();
                TextFilter questFilter = new TextFilter();
                TextFilter stateFilter = new TextFilter();

                // Each match is one letter among a, c, q and s, a colon, then text up to the next
                // comma. Example: "q:intro,s:done" adds "intro " to the quest filter and "done "
                // to the state filter. If no prefix is found at all, the whole string becomes the
                // general filter. When at least one prefix matches, text outside any prefix is
                // ignored.
                MatchCollection matches = Regex.Matches(searchString, "([acqs]):(.[^,]*)");
                if (matches.Count > 0)
                {
                    foreach (Match match in matches)
                    {
                        if (match.Groups.Count == 3)
                        {
                            string searchOption = match.Groups[1].Value;
                            string searchText = match.Groups[2].Value;
                            // A value that is only whitespace, as in "q: ,", is skipped and does
                            // not add an empty term.
                            if (string.IsNullOrWhiteSpace(searchText))
                            {
                                continue;
                            }

                            switch (searchOption)
                            {
                                case "a":
                                    generalFilter.FilterText += string.Format("{0} ", searchText);
                                    break;
                                case "c":
                                    categoryFilter.FilterText += string.Format("{0} ", searchText);
                                    break;
                                case "q":
                                    questFilter.FilterText += string.Format("{0} ", searchText);
                                    break;
                                case "s":
                                    stateFilter.FilterText += string.Format("{0} ", searchText);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    generalFilter.FilterText = searchString;
                }

                // Check filters for allowance
                bool generalFilterEmpty = string.IsNullOrWhiteSpace(generalFilter.FilterText);
                // Empty filters are left out of every test below, so an unused filter never makes
                // anything visible.
                bool categoryFilterEmpty = string.IsNullOrWhiteSpace(categoryFilter.FilterText);
                bool questFilterEmpty = string.IsNullOrWhiteSpace(questFilter.FilterText);
                bool stateFilterEmpty = string.IsNullOrWhiteSpace(stateFilter.FilterText);

                // For each category, quest, state check whether it fits with criteria; if either one is true, it will appear
                foreach (JournalDummyQuestCategory categoryVisibility in Items)
                {
                    // A state is visible if the general or state filter matches its name. A quest
                    // is visible if any of its states is visible, or if the general or quest
                    // filter matches it. A category is visible if any of its quests is visible, or
                    // if the general or category filter matches it. Each quest and category is
                    // expanded exactly when a child is visible.
                    bool anyQuestVisible = false;
                    foreach (JournalQuest questVisibility in categoryVisibility.Container.Items)
                    {
                        // Break when canceled
                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }

                        bool anyStateVisible = false;
                        questVisibility.Container.Items.ToList().ForEach((JournalQuestState questState) =>
                        {
                            // |= does not short-circuit, so every state's IsVisible is written
                            // even after an earlier state has matched.
                            anyStateVisible |= questState.IsVisible = (!generalFilterEmpty && generalFilter.Filter(questState.Name))
                                || (!stateFilterEmpty && stateFilter.Filter(questState.Name));
                        });
                        questVisibility.IsExpanded = anyStateVisible;

                        // Categories will always be visible if they have any visible quest
                        anyQuestVisible |= questVisibility.IsVisible = anyStateVisible
                            || (!generalFilterEmpty && generalFilter.Filter(questVisibility.Name))
                            || (!questFilterEmpty && questFilter.Filter(questVisibility.Name));

                        // Report progress; throttle the calls because we're on a UI thread
                        worker.ReportProgress((int)(((float)progressCounter++) / questCount * 100));

                        // We have to do this to ensure every 100 calls isn't rounded to 99.... :/
                        Thread.Sleep(1);
                    }
                    categoryVisibility.IsExpanded = anyQuestVisible;
                    // A category matched by name alone stays collapsed, because anyQuestVisible is
                    // false for it.
                    categoryVisibility.IsVisible = anyQuestVisible || (!generalFilterEmpty && generalFilter.Filter(categoryVisibility.Name)) || (!categoryFilterEmpty && categoryFilter.Filter(categoryVisibility.Name));
                }
            }
        }

        /// <summary>
        /// BackgroundWorker raises ProgressChanged through the synchronization context captured
        /// when it was started, so a search started from the UI thread updates progress there.
        /// </summary>
        private void OnSearchProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            FilterProgress = e.ProgressPercentage;
        }

        /// <summary>
        /// On error, a message is posted and the partial visibility is still rebuilt into
        /// VisibleItems. A cancelled run restarts without a rebuild. A finished run whose text no
        /// longer equals FilterText also restarts. Otherwise the whole tree's visible lists are
        /// rebuilt.
        /// </summary>
        private void OnSearchCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Due to the way we work with our background worker we need to ensure we're considering the right sender, prevents leaking of old threads
            if (SearchWorker != sender)
            {
                return;
            }
            // SearchWorker is cleared before any restart, so StartSearch creates a new worker
            // instead of cancelling the one that just finished.
            SearchWorker = null;
            FilterProgress = 0;

            if (e.Error != null)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage($"[JournalBrowser] An error occured while performing a search: {e.Error.Message}");
            }
            else if (e.Cancelled)
            {
                // A cancelled run's part-done visibility is not applied; a new search starts.
                StartSearch(FilterText);
                return;
            }
            else
            {
                // Check if we have to restart our search using new criteria that piled up while we were searching
                string searchString = e.Result as string;
                if (searchString != null && FilterText != searchString)
                {
                    StartSearch(FilterText);
                    return;
                }
            }

            UpdateVisibleItems(true);
        }

        #endregion

        #endregion
    }
}
