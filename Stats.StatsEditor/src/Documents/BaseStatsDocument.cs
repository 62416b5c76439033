/*
 * Common contract for stats editor documents: each subclass builds its own view model and answers
 * clipboard, insertion and save-and-export requests, so callers can drive any of them the same
 * way.
 */
using Stats.StatsEditor.MVVM.ViewModels.Documents;
using UiLibrary.Documents;

namespace Stats.StatsEditor.Documents
{
    public abstract class BaseStatsDocument : Document
    {
        #region Constructors and Destructors

        protected BaseStatsDocument(DocumentManager manager) : base(manager)
        { }
        #endregion

        public abstract BaseStatsDocumentViewModel CreateViewModel();


        public abstract bool CopySelected();
        public abstract void CutSelected();
        public abstract void Paste();
        public abstract bool CanCopy();
        public abstract bool CanCut();
        public abstract bool CanPaste();
        public abstract bool CanInsert();
        public abstract void AddNew();
        /// <summary>
        /// With no argument, amount is one, so one new entry is requested.
        /// </summary>
        public abstract void InsertNewBefore(int amount = 1);
        public abstract void SaveAndExport();
    }
}
