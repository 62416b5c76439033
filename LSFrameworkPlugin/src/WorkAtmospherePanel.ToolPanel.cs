/*
 * Save writes the panel's current settings through SaveSettings.
 */
namespace DortaLor
{
    public partial class WorkAtmospherePanel
    {
        public void Save()
        {
            SaveSettings();
        }
    }
}
