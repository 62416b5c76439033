/*
 * Backs the Hardcore tab. Its three commands ask the shared FixomaticHelper to highlight
 * hardcore-only objects, highlight objects not in hardcore, or clear the highlight, and each then
 * posts "Done!". FixomaticViewModel sets Helper, which must be non-null before any command runs.
 */
using EoCPlugin;
using EoCUI.FixPlugin.Helpers;
using BelraLor.Commands;
using DortaLor;
using LSFrameworkPluginCSharp;
using AlnoTix;
using BelraLor;
using System.Windows.Input;

namespace EoCUI.FixPlugin.MVVM.ViewModels
{
    public class HardcoreViewModel : AbstractViewModel
    {
        public string TabName { get; } = "Hardcore";

        public FixomaticHelper Helper { get; set; }

        public ICommand HighlightHardcoreOnlyCommand { get { return new DelegateCommand((execute) => { ShowHardcodeOnly(); }); } }
        public ICommand HighlightNotInHardcoreCommand { get { return new DelegateCommand((execute) => { ShowNotHardcore(); }); } }
        public ICommand ClearHighlightCommand { get { return new DelegateCommand((execute) => { HideHardcore(); }); } }

        private void ShowHardcodeOnly()
        {
            Helper.ShowHardcoreOnly();
            AlnoTix.ToolFramework.Instance.MessageService.PostInfoMessage("Done!");
        }

        private void ShowNotHardcore()
        {
            Helper.ShowNotHardcore();
            AlnoTix.ToolFramework.Instance.MessageService.PostInfoMessage("Done!");
        }

        private void HideHardcore()
        {
            // FixomaticViewModel.Dispose calls the same helper method, so disposing the owner also
            // clears the highlight.
            Helper.HideHardcore();
            AlnoTix.ToolFramework.Instance.MessageService.PostInfoMessage("Done!");
        }
    }
}
