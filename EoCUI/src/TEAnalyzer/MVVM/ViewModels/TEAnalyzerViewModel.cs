/*
 * Acts as the root view model of the analyzer window. It owns one TEAnalyzerHelper, shares it with
 * six tab view models and the minimap, and maps its commands and check boxes onto that helper. The
 * constructor sets up triggers and polygon data, builds the tabs and the minimap, and turns export
 * on and refresh off. Full initialization waits for the view's Loaded command, which queues Init
 * on the dispatcher and then sets the initialized flag. Until then, refresh requests are ignored.
 * Dispose passes through to the helper.
 */
using EoCPlugin;
using BelraLor;
using BelraLor.Commands;
using AlnoTix;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace EoCUI.TEAnalyzer.MVVM.ViewModels
{
    public class TEAnalyzerViewModel : AbstractViewModel, IDisposable
    {
        public ICollection<AbstractViewModel> Tabs { get; } = new ObservableCollection<AbstractViewModel> { };

        public AbstractViewModel Minimap { get; }

        /// <summary>
        /// The single helper instance given to every tab and to the minimap, so all of them read
        /// and write the same data.
        /// </summary>
        TEAnalyzerHelper m_Helper = new TEAnalyzerHelper();

        /// <summary>
        /// Becomes true only after the queued Init has run, and gates RefreshTriggerData.
        /// </summary>
        private bool m_Initialized = false;

        public TEAnalyzerViewModel()
        {
            m_Helper.InitTriggers();
            m_Helper.GatherPolygonData();

            LoadedCommand = new DelegateCommand(e => { InitializeHelper(); });

            Tabs.Add(new WorldItemsViewModel(m_Helper));
            Tabs.Add(new TreasureTablesViewModel(m_Helper));
            Tabs.Add(new SimulatedTreasureListViewModel(m_Helper));
            Tabs.Add(new SimulatedGoldBreakdownViewModel(m_Helper));
            Tabs.Add(new ExperienceGainsViewModel(m_Helper));
            Tabs.Add(new ExperienceBreakdownViewModel(m_Helper));

            // Building the minimap here runs its helper loads during construction, after the
            // trigger and polygon setup above.
            Minimap = new MinimapViewModel(m_Helper);

            // Both setters write straight through to helper fields, so these defaults are stored
            // on the helper itself.
            ExportData = true;
            RefreshData = false;
        }

        public bool ExportData
        {
            get
            {
                return m_Helper.m_ExportAllTriggers;
            }
            set
            {
                m_Helper.m_ExportAllTriggers = value;
            }
        }

        public bool RefreshData
        {
            get
            {
                return m_Helper.m_RefreshData;
            }
            set
            {
                m_Helper.m_RefreshData = value;
            }
        }

        // Loading stuff
        public ICommand LoadedCommand { get; }

        /// <summary>
        /// As with the other commands here, a new instance is built on each read, and it forwards
        /// directly to the helper.
        /// </summary>
        public ICommand ExportDataCommand
        {
            get
            {
                return new DelegateCommand(execute =>
                {
                    m_Helper.ExportTabs();
                });
            }
        }

        public ICommand RefreshDataCommand
        {
            get
            {
                return new DelegateCommand(execute =>
                {
                    RefreshTriggerData();
                });
            }
        }

        private void RefreshTriggerData()
        {
            // A refresh requested before the deferred Init has finished does nothing.
            if (!m_Initialized)
            {
                return;
            }
            // -- Refresh triggers etc
            m_Helper.RefreshAllData();
        }

        public ICommand SimulateTreasureCommand
        {
            get
            {
                return new DelegateCommand(execute =>
                {
                    m_Helper.SimulateTreasureUIButton();
                });
            }
        }

        private void InitializeHelper()
        {
            // BeginInvoke returns at once, and Init runs later on the UI thread at background
            // priority, after higher-priority dispatcher work such as rendering.
            Application.Current.Dispatcher.BeginInvoke(
                    DispatcherPriority.Background,
                    new Action(() =>
                    {
                        m_Helper.Init();

                        m_Initialized = true;
                    }));
        }

        public TEAnalyzerHelper Helper
        {
            get { return m_Helper; }
        }

        public void Dispose()
        {
            this.m_Helper?.Dispose();
        }
    }
}
