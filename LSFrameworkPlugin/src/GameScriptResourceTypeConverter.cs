/*
 * Type converter for script resources using the ".gameScript" extension.
 */
using EditorFramework.XceedTypeEditors;

namespace DortaLor
{
    public class GameScriptResourceTypeConverter : ScriptResourceTypeConverter
    {
        public GameScriptResourceTypeConverter() : base(@".gameScript")
        {            
        }
    }
}
