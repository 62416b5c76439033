using System.ComponentModel;

namespace StoryPlugin
{
    public partial class EditMenu
    {
        // shows the custom items of the parameter type the caret is in, hides them elsewhere
        private void OnMenuPopup(object sender, CancelEventArgs e)
        {
            int paramType = StoryEditorBackend.Instance.GetIntelliSense().GetParamTypeAt(m_Scintilla);
            if (paramType >= 0)
                EnableCustomItems(paramType);
            else
                DisableCustomItems();
        }
    }
}
