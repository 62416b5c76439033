using System.Windows;
using EoCPluginCSharp;
using EoCPlugin;

namespace EoCPlugin
{
    public class GameScriptListEditor : ScriptListEditor
    {
        /// <summary>
        /// The ".gameScript" suffix is the only thing this subclass adds to the base list editor.
        /// </summary>
        public GameScriptListEditor()
            : base(".gameScript")
        {
        }
    }
}
