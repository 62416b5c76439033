namespace Stats.StatsEditor.Forms
{
    /// <summary>
    /// Asks whether the stats of the projects the active mod depends on are exported too; its
    /// data context is the editor's view model, whose export command closes it.
    /// </summary>
    public partial class ExportStatsPopup
    {
        public ExportStatsPopup()
        {
            InitializeComponent();
        }
    }
}
