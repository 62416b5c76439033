using EditorFramework.XceedTypeEditors;

namespace EoCPluginCSharp.XceedTypeEditors
{
    /// <summary>
    /// Edits a level's arena modes in the arena settings window; the grid keeps the old list
    /// unless the window is confirmed.
    /// </summary>
    public class ArenaLevelSettingsEditor : CommonDialogEditor<ArenaLevelSettingList>
    {
        protected override bool EditValue(ArenaLevelSettingList currentValue, out ArenaLevelSettingList newValue)
        {
            ArenaLevelSettingsWindow window = new ArenaLevelSettingsWindow(currentValue);
            if (window.ShowDialog() == true)
            {
                newValue = window.GetData();
                return true;
            }
            newValue = currentValue;
            return false;
        }
    }
}
