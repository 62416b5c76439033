/*
 * Builds a dockable panel titled World Outliner whose whole area is a DocumentViewManager over the
 * given level document manager.
 */
namespace WorldOutlinerPlugin.WorldOutliner.Panels
{
    #region Using Directives

    using System;
    using System.Windows.Forms;

    using UiLibrary.Views;

    using WeifenLuo.WinFormsUI.Docking;

    using WorldOutlinerPlugin.WorldOutliner.Documents;

    #endregion

    /// <summary>
    /// The World Outliner panel: the views of the level documents, one tab each.
    /// </summary>
    public sealed class LevelOutlinePanel : DockContent
    {
        public DocumentViewManager LevelViewManager { get; }

        public LevelOutlinePanel(LevelDocumentManager levelDocumentManager)
        {
            // The check comes before anything else, so a null manager never yields a half-built
            // panel.
            if (levelDocumentManager == null) throw new ArgumentNullException("levelDocumentManager");

            Text = "World Outliner";
            // The tab shows the same caption as the panel title.
            TabText = Text;
            LevelViewManager = new DocumentViewManager(levelDocumentManager) { Dock = DockStyle.Fill };
            Controls.Add(LevelViewManager);
        }
    }
}
