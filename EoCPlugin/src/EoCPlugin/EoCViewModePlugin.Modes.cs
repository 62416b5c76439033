using System;
using EditorFramework.MVVM.ViewModels;

namespace EoCPlugin
{
    public partial class EoCViewModePlugin
    {
        /// <summary>
        /// Makes the game client draw objects that are offstage (or stop drawing them).
        /// </summary>
        public unsafe void SwitchOffstageViewMode(object sender, EventArgs e)
        {
            MenuItemViewModel button = sender as MenuItemViewModel;
            if (button != null)
                ecl.Globals.Client->ShowOffstageObjects = button.IsChecked;
        }

        /// <summary>
        /// Makes the game client draw invisible objects (or stop drawing them).
        /// </summary>
        public unsafe void SwitchInvisibilityViewMode(object sender, EventArgs e)
        {
            MenuItemViewModel button = sender as MenuItemViewModel;
            if (button != null)
                ecl.Globals.Client->ShowInvisibleObjects = button.IsChecked;
        }
    }
}
