using System.Collections.Generic;

namespace ls
{
    // Model source files (.gr2) in the stand-in: their contents are not read.
    public static partial class Globals
    {
        /// <summary>
        /// Adds the names of the models, animations and bones in the source file to the lists;
        /// the stand-in reads no model file, so it adds nothing.
        /// </summary>
        public static void SourceFile_Collect(string sourceFile, List<string> models, List<string> animations, List<string> bones)
        {
        }
    }
}
