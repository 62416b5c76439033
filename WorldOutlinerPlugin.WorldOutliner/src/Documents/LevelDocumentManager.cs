/*
 * Document manager for level documents whose save prompt returns true for any document and cancel
 * option.
 */
namespace WorldOutlinerPlugin.WorldOutliner.Documents
{
    #region Using Directives

    using UiLibrary.Documents;

    #endregion

    public sealed class LevelDocumentManager : DocumentManager
    {
        public override bool SuggestToSave(Document document, bool isCancelAvailable)
        {
            return true;
        }
    }
}
