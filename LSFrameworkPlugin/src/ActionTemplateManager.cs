using System.IO;
using System.Drawing.Imaging;
using AlnoTix;

namespace DortaLor
{
    public partial class ActionTemplateManager
    {
        /// <summary>
        /// Known types are character and item; any other value, null included, falls back to the
        /// generic template file.
        /// </summary>
        public static string DefaultActionTemplatePathForType(string type)
        {
            if (type == "character")
                return Path.Combine(AlnoTix.ToolFramework.Instance.GameDataPath, @"Public\Main\ActionTemplates\characterActionTemplates.lsb");
            if (type == "item")
                return Path.Combine(AlnoTix.ToolFramework.Instance.GameDataPath, @"Public\Main\ActionTemplates\itemActionTemplates.lsb");
            return Path.Combine(AlnoTix.ToolFramework.Instance.GameDataPath, @"Public\Main\ActionTemplates\actionTemplates.lsb");
        }

        /// <summary>
        /// Builds a relative path under Public for the current module, ending in ActionTemplates.
        /// </summary>
        public static unsafe string DefaultActionTemplateFolder()
        {
            ls.Module* module = Module1.dhf( FrameworkPlugin.ModManager );
            
            string actionTemplateFolder = @"Public\";
            actionTemplateFolder += new string( Module1.dhe( Module1.dhd(Module1.dhc(module)) ) );
            return actionTemplateFolder + @"\ActionTemplates";
        }

    }
}
