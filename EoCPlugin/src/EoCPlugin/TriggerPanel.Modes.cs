using System;
using System.Windows.Forms;
using AlnoTix;

namespace EoCPlugin
{
    public partial class TriggerPanel
    {
        /// <summary>
        /// Hands the polygon editing modes the trigger to edit and puts them on the tool bar.
        /// </summary>
        public unsafe void RegisterInteractionModes(MEoCTrigger trigger, GameObjects.Trigger* nativeTrigger)
        {
            m_SelectInteractionMode.SetTrigger(trigger, (ls.Trigger*)nativeTrigger);
            m_AddInteractionMode.SetTrigger(trigger, (ls.Trigger*)nativeTrigger);
            m_InsertInteractionMode.SetTrigger(trigger, (ls.Trigger*)nativeTrigger);
            m_HeightInteractionMode.SetTrigger(trigger, (ls.Trigger*)nativeTrigger);
            InteractionModeService interactionModeService = ToolFramework.Instance.ServiceManagerInstance.GetService<InteractionModeService>();
            ToolBarService toolBarService = ToolFramework.Instance.ServiceManagerInstance.GetService<ToolBarService>();
            if (interactionModeService != null && toolBarService != null)
                interactionModeService.Register(m_IModes, "Tools", toolBarService);
        }

        /// <summary>
        /// A right click on the visibility button shows every trigger visual again.
        /// </summary>
        private unsafe void OnToggleVisibleTriggersButtonMouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                mon.UtilFunctions.HideAllTriggerVisuals(mon.UtilFunctions.GetEoCTriggerVisualizer(), false);
        }

        /// <summary>
        /// The list shows the triggers of the level once it is loaded, and empties when it unloads.
        /// </summary>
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
