/*
 * A save task labelled "Palettes" that delegates to its panel's SavePalettes, and reports success
 * when no panel was given.
 */
namespace AlnoTix
{
    public class PalettesSaveTask : SaveTask
    {
        public PalettesSaveTask(EntityPanel panel)
            : base("Palettes")
        {
            m_Panel = panel;
        }

        protected override bool Execute()
        {
            EntityPanel panel = m_Panel;

            return (panel != null) ? panel.SavePalettes() : true;
        }

        EntityPanel m_Panel;
    }
}
