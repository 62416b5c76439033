/*
 * Lists game script resources by GUID for a script list editor, showing each entry by its script
 * resource name when the GUID resolves.
 */
using System.Windows;
using EoCPluginCSharp;
using EoCPlugin;
using DortaLor;

namespace EoCPlugin
{
    public class GameScriptListEditor : ScriptListEditor
    {
        public GameScriptListEditor()
            : base(".gameScript")
        {
        }

        protected override void FillList()
        {
            ScriptResources.AddGuids(m_List, m_Extension);
        }

        public override string GetDisplayText(string text)
        {
            // new Guid(text) throws a FormatException on text that is not a GUID; a GUID that does
            // not resolve to a ScriptResource falls back to the raw text.
            ScriptResource res = ResourceManager.Instance.GetResource(new System.Guid(text)) as ScriptResource;
            if (res != null)
                return res.Name;
            return text;
        }
    }
}
