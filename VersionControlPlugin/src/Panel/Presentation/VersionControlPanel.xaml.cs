using System;
using System.Windows.Controls;
using System.Windows.Input;
using BelraLor.VersionControl;
using UiLibrary;
using VCPlugin.Panel.MVVM;

namespace VCPlugin.Panel.Presentation
{
    public partial class VersionControlPanel: UserControl
    {
        //----------------------------------------------------------
        public VersionControl VersionControl { get; }

        //----------------------------------------------------------
        public VersionControlPanel()
        {
            // The view model is created and set as DataContext before InitializeComponent, so
            // bindings in the XAML resolve against it from the start.
            VersionControl = new VersionControl();
            DataContext = VersionControl;

            InitializeComponent();
        }

        //----------------------------------------------------------
        internal void GetTitleAsync(Action<string> del)
        {
            // The title is built in a callback from the plugin, so it may arrive later than the
            // call; the caller receives it through del rather than a return value.
            MacrosHelper.GetPlugin<VersionControlPlugin>().GetActiveConfigurationAndCallback(config =>
                                                                                             {
                                                                                                 var title = String.Empty;
                                                                                                 // With no active configuration the title falls back
                                                                                                 // to the plain panel name instead of showing empty
                                                                                                 // workspace, server and user fields.
                                                                                                 if (config != null)
                                                                                                 {
                                                                                                     title = $"{config.Workspace}, {config.ServerAddress}, {config.UserName} - Version Control Panel";
                                                                                                 }
                                                                                                 else
                                                                                                 {
                                                                                                     title = $"Version Control Panel";

                                                                                                 }
                                                                                                 // A null delegate is allowed; the title is then
                                                                                                 // computed and dropped.
                                                                                                 del?.Invoke(title);

                                                                                             }
                                                                                            );
        }

        //----------------------------------------------------------
        private void OnMenuGotMouseCapture(object sender, MouseEventArgs e)
        {
            // When the user moves the mouse outside the application's boundries, it's possible to click on the main menu and not get the 'Click' event.
            // This is because the panel hasn't gotten the 'MainMenuSubMenuOpened' event.
            // While the bug occurs in both the Preview(Right-) and ComboBox(Left-) Panel, it is not crashing, and tossed aside in the Preview Panel, since it is being removed in the near future.
            // In the combo box (and in the possible future), the panel might crash, because it tries to set the focus to a non-loaded panel.
            // For that reason, release that mouse capture.

            if (IsLoaded == false)
            {
                // Passing null to Mouse.Capture releases any capture, so an unloaded panel never
                // keeps the mouse.
                Mouse.Capture(null);
            }
        }
    }
}
