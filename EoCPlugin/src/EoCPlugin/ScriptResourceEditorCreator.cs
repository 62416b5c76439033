using AlnoTix;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// Opens a script resource's name and parameters in a ScriptResourceEditorPanel; the script
    /// plugin hands it to ScriptResource while it runs.
    /// </summary>
    public class ScriptResourceEditorCreator : IScriptResourceEditorCreator
    {
        public void OpenEditor(ScriptResource resource)
        {
            ScriptResourceEditorPanel panel = new ScriptResourceEditorPanel();
            panel.SetScriptResource(resource);
            panel.Show(ToolFramework.Instance.MainForm);
        }
    }
}
