/*
 * Bindable list of arena settings that raises change notifications for bound controls.
 */
using System.ComponentModel;

namespace EoCPluginCSharp
{

    public class ArenaLevelSettingList : BindingList<ArenaLevelSetting>
    {
        public ArenaLevelSettingList()
        {
        }


    }
}
