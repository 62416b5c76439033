using System;
using System.Windows.Forms;
using AlnoTix;
using ScintillaNET;

namespace EoCPlugin
{
    /// <summary>
    /// Story editor completion actions (registered by the start on STRING parameters): they insert
    /// the item or character selected in the level at the caret, as the story string
    /// "Name_GUID".
    /// </summary>
    public sealed class MStoryTemplateCompletion
    {
        private static readonly MStoryTemplateCompletion s_Instance = new MStoryTemplateCompletion();

        public static MStoryTemplateCompletion Instance
        {
            get { return s_Instance; }
        }

        public void InsertItemTemplate(object sender, EventArgs e)
        {
            Insert<MItem>(sender, "item");
        }

        public void InsertCharacterTemplate(object sender, EventArgs e)
        {
            Insert<MCharacter>(sender, "character");
        }

        /// <summary>
        /// The editor is the control that opened the context menu holding the clicked item.
        /// </summary>
        private static void Insert<T>(object sender, string kind) where T : EditableObject
        {
            ToolStripItem item = sender as ToolStripItem;
            ContextMenuStrip menu = item != null ? item.Owner as ContextMenuStrip : null;
            Scintilla scintilla = menu != null ? menu.SourceControl as Scintilla : null;
            if (scintilla == null)
                return;

            foreach (ISelectable selected in SelectionManager.Instance.CurrentSelection)
            {
                T template = selected as T;
                if (template != null)
                {
                    scintilla.InsertText("\"" + template.Name + "_" + template.GUID + "\"");
                    return;
                }
            }
            ToolFramework.Instance.MessageService.PostWarningMessage("Select a " + kind + " in the level to insert its template.");
        }
    }
}
