using System;
using System.IO;
using QuaroDex.EngineLayer.EffectEditor.Documents;

namespace QuaroDex.EngineLayer.EffectEditor.Helpers
{
    /// <summary>
    /// Names the files that the editor compiles for its preview. They all live in one folder that
    /// the plugin empties when it stops.
    /// </summary>
    public static class EffectFileNameHelper
    {
        public const string CompiledEffectExtension = "lsfx";

        public static string PreviewFolder
        {
            get { return Path.Combine(Path.GetTempPath(), "EffectEditorPreview"); }
        }

        /// <summary>
        /// One preview file per open document, e.g. "Fire_preview.lsfx" for "Fire.lsefx".
        /// </summary>
        public static string GetPreviewFileName(EffectDocument document)
        {
            if (document == null)
                throw new ArgumentNullException("document");

            Directory.CreateDirectory(PreviewFolder);
            string name = Path.GetFileNameWithoutExtension(document.Name);
            return Path.Combine(PreviewFolder, name + "_preview." + CompiledEffectExtension);
        }
    }
}
