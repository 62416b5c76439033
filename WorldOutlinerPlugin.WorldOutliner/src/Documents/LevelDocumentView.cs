namespace WorldOutlinerPlugin.WorldOutliner.Documents
{
    #region Using Directives

    using System.Windows.Forms;

    using UiLibrary.Views;

    using WorldOutlinerPlugin.WorldOutliner.Controls;

    #endregion

    /// <summary>
    /// The tab of a level document in the outline panel; it hosts the WPF tree of the level.
    /// </summary>
    internal sealed class LevelDocumentView : DocumentView
    {
        public LevelDocumentView(LevelDocument document)
            : base(document)
        {
            Controls.Add(new LevelViewHost(document) { Dock = DockStyle.Fill });
        }
    }
}
