using System.Collections.Generic;
using System.IO;

namespace DortaLor
{
    public partial class ResourceManager
    {
        /// <summary>
        /// Lists the models, animations and bones of a source file (a .gr2 model file) into the
        /// three lists; nothing is added for a file that does not exist.
        /// </summary>
        public static void CollectModelsAndAnimations(string sourceFile, List<string> models, List<string> animations, List<string> bones)
        {
            if (string.IsNullOrEmpty(sourceFile))
                return;
            string path = Path.IsPathRooted(sourceFile) ? sourceFile : Path.Combine(AlnoTix.ToolFramework.Instance.GameDataPath ?? string.Empty, sourceFile);
            if (!File.Exists(path))
                return;
            ls.Globals.SourceFile_Collect(path, models, animations, bones);
        }
    }
}
