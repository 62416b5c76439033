/*
 * Pairs a save task for level data, which saves through its owner and reloads it on cancel, with a
 * keyword manager that forwards each call to native dialog routines on two global pointers.
 */
using WeifenLuo.WinFormsUI.Docking;

using DortaLor;
using AlnoTix;

namespace EoCPlugin
{
    public class LevelDataSaveTask : SaveTask
    {
        private LevelData m_Owner;
        public LevelDataSaveTask(LevelData owner)
            : base("LevelData")
        {
            m_Owner = owner;
        }


        protected override bool Execute()
        {
            return m_Owner.Save();
        }


        protected override bool Cancel()
        {
            // Cancelling reloads the owner instead of saving, and the task always reports success.
            m_Owner.Reload();
            return true;
        }
    }
    internal class MKeywordManager: IKeywordManager
    {
        public virtual unsafe void ReloadDialogs()
        {
            // Both dialogs are re-initialized from their global instances, story first.
            Module1.MStoryDlg_InitDlgs(Module1.g_pStory);
            Module1.MOsirisDlg_InitDlgs(Module1.g_pOsiris);
        }


        public virtual unsafe sbyte** GetSyntax()
        {
            return Module1.MStoryDlg_GetSyntaxC(Module1.g_pStory);
        }


        public virtual unsafe sbyte** GetDefinitions()
        {
            return Module1.MOsirisDlg_GetSymbolsC(Module1.g_pOsiris);
        }
    }
}
