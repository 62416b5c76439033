using System;
using System.Drawing;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Lists the objects of the level that could not be loaded as what they claim to be, so they
    /// can be found, selected and deleted.
    /// </summary>
    public class InvalidObjectPanel : EntityPanel
    {
        public InvalidObjectPanel(EntityController controller, Image buttonImage)
            : base(controller, buttonImage)
        {
            // The panel service looks the panel up by this name (InvalidObjectPlugin).
            Name = "InvalidObjectPanel";
            Text = "Invalid objects";
            HideOnClose = true;
            DisplayPalettes = false;
        }

        public void Engine_OnLoaded(object sender, EventArgs e)
        {
            ApplyFilters();
        }

        public void Engine_OnUnloaded(object sender, EventArgs e)
        {
            ApplyFilters();
        }
    }
}
