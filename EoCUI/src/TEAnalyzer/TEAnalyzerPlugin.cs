/*
 * Adds a toolbar button that opens the treasure and experience analyzer window, and manages that
 * window's lifetime from host events. One window and its view model are kept in fields. The button
 * makes a fresh pair when no loaded window exists and then shows it. Stop, game exit, level unload
 * and module load close the window through DestroyWindow, and the Closed handler disposes the view
 * model. EnableUI rebuilds the window when its view model is gone or holds stale level data, and
 * DisableUI greys the window out.
 */
using System;
using System.Windows;
using System.Windows.Forms.Integration;
using EditorFramework.MVVM.ViewModels;
using UiLibrary;
using BelraLor.Commands;
using AlnoTix;
using Xceed.Wpf.AvalonDock.Layout;
using Xceed.Wpf.AvalonDock;
using EoCUI.TEAnalyzer.MVVM.ViewModels;
using EoCUI.TEAnalyzer.Forms;
using EoCUI.Properties;

namespace EoCUI.TEAnalyzer
{
    public sealed class TEAnalyzerPlugin : IPlugin
    {
        /// <summary>
        /// Both fields stay null until first use. Closed clears only the view model, so this field
        /// can still hold a closed window.
        /// </summary>
        private TEAnalyzerWindow m_AnalyzerWindow;
        private TEAnalyzerViewModel m_AnalyzerViewModel;
        
        #region IPlugin

        public override bool Init()
        {
            return true;
        }

        public override bool Start()
        {
            ToolButtonViewModel analyzerButton = new ToolButtonViewModel();
            analyzerButton.SetImageSource(Resources.TEAnalyzer);
            analyzerButton.ToolTipText = "Treasure / Experience Analyzer";
            analyzerButton.Command = new DelegateCommand(a =>
            {
                // WPF cannot show a closed window again, so a window that is closed or not loaded
                // is replaced.
                if (m_AnalyzerWindow == null || !m_AnalyzerWindow.IsLoaded)
                {
                    // Closes any earlier window before the fields are overwritten.
                    DestroyWindow();
                    m_AnalyzerViewModel = new TEAnalyzerViewModel();
                    m_AnalyzerWindow = new TEAnalyzerWindow
                    {
                        DataContext = m_AnalyzerViewModel
                    };
                    m_AnalyzerWindow.Closed += AnalyzerWindowOnClosed;
                }
                ShowAnalyzerForm();
            });

            // Puts the button in the host toolbar's "Editors" group.
            MacrosHelper.GetService<ToolBarService>().AddItem(analyzerButton, "Editors");

            return true;
        }

        private void AnalyzerWindowOnClosed(object sender, EventArgs e)
        {
            m_AnalyzerViewModel.Dispose();
            m_AnalyzerViewModel = null;
        }

        private void DestroyWindow()
        {
            if (m_AnalyzerWindow != null)
            {
                m_AnalyzerWindow.Close();
                // Once this is null, the next button click or EnableUI treats the window as
                // absent.
                m_AnalyzerWindow = null;
            }
        }

        public override bool Stop()
        {
            DestroyWindow();

            return true;
        }

        public override void OnGameExits(object sender, EventArgs args)
        {
            DestroyWindow();
        }

        public override void OnLevelUnloaded(object sender, EventArgs args)
        {
            DestroyWindow();
        }

        public override void EnableUI()
        {
            if (m_AnalyzerWindow != null)
            {
                // Closing nulls only the view model, so a window the user closed also passes this
                // test and is reopened here, as is one whose level data key no longer matches.
                if (m_AnalyzerViewModel == null || !m_AnalyzerViewModel.Helper.HasLoadedCorrectLevelDataKey())
                {
                    Stop();
                    m_AnalyzerViewModel = new TEAnalyzerViewModel();
                    m_AnalyzerWindow = new TEAnalyzerWindow
                    {
                        DataContext = m_AnalyzerViewModel
                    };
                    // The rebuilt window disposes its view model when it is closed.
                    m_AnalyzerWindow.Closed += AnalyzerWindowOnClosed;
                    ShowAnalyzerForm();
                }

                // This runs on the rebuilt window as well, so it comes back enabled.
                m_AnalyzerWindow.IsEnabled = true;
            }
        }

        public override void DisableUI()
        {
            if (m_AnalyzerWindow != null)
            {
                m_AnalyzerWindow.IsEnabled = false;
            }
        }

        #endregion

        /// <summary>
        /// Loading a module closes the analyzer through Stop.
        /// </summary>
        public override void OnModuleLoaded(object sender, EventArgs args)
        {
            Stop();
        }

        public void ShowAnalyzerForm()
        {
            // Lets this WPF window get keyboard input while hosted from Windows Forms, which text
            // entry and the key bindings need.
            ElementHost.EnableModelessKeyboardInterop(m_AnalyzerWindow);
            m_AnalyzerWindow.Show();
            // Activate brings a window that is already open to the front.
            m_AnalyzerWindow.Activate();
        }
    }
}
