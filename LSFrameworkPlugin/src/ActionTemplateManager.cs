/*
 * Builds the locations of action templates: full file paths under the game data folder, chosen by
 * template kind, and the current module's template folder, given relative to the game data root.
 */
using System.IO;
using System.Drawing.Imaging;
using AlnoTix;

namespace DortaLor
{
    public partial class ActionTemplateManager
    {
        public static string DefaultActionTemplatePathForType(string type)
        {
            // Matching is exact and case-sensitive, so "Character", null or any other value falls
            // through to the generic actionTemplates.lsb.
            if (type == "character")
                return Path.Combine(AlnoTix.ToolFramework.Instance.GameDataPath, @"Public\Main\ActionTemplates\characterActionTemplates.lsb");
            if (type == "item")
                return Path.Combine(AlnoTix.ToolFramework.Instance.GameDataPath, @"Public\Main\ActionTemplates\itemActionTemplates.lsb");
            return Path.Combine(AlnoTix.ToolFramework.Instance.GameDataPath, @"Public\Main\ActionTemplates\actionTemplates.lsb");
        }

        public static unsafe string DefaultActionTemplateFolder()
        {
            ls.Module* module = Module1.ModuleManager_GetCurrentModule( FrameworkPlugin.ModManager );
            
            string actionTemplateFolder = @"Public\";
            // A module directory "Mod" gives "Public\Mod\ActionTemplates", with no game data root
            // in front.
            actionTemplateFolder += new string( Module1.WString_CStr( Module1.ModuleSettings_GetDirectory(Module1.Module_GetSettings(module)) ) );
            return actionTemplateFolder + @"\ActionTemplates";
        }

    }
}
