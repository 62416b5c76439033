/*
 * Toggles whether the trigger visualizer draws the selected triggers. Each selected MEoCTrigger
 * has a client game object and a server game object, and each one that is present is hidden if
 * shown, or shown if hidden. Selected objects that are not triggers are skipped.
 */
using AlnoTix;

namespace EoCPlugin
{
    public partial class GizmoToolbar
    {
        /// <summary>
        /// Hides the visuals of the selected triggers, or shows them again when they are hidden.
        /// </summary>
        private unsafe void OnSelectedTriggersVisibilityToggleClick(object sender)
        {
            mon.EoCTriggerVisualizer* triggerVisualizer = NativeGlobals.TriggerVisualizer;
            SelectionSet selection = SelectionManager.Instance.CurrentSelection;
            if (selection == null)
                return;
            foreach (ISelectable selectable in selection)
            {
                MEoCTrigger trigger = selectable as MEoCTrigger;
                if (trigger == null)
                    continue;
                // Each side is toggled by its own state, so when the client and the server differ
                // they swap states rather than line up.
                foreach (GameObjects.Trigger* native in new[] { (GameObjects.Trigger*)trigger.GetClientGameObject(), (GameObjects.Trigger*)trigger.GetServerGameObject() })
                {
                    if (native == null)
                        continue;
                    if (mon.UtilFunctions.IsTriggerVisualHidden(triggerVisualizer, native))
                        mon.UtilFunctions.ShowTriggerVisual(triggerVisualizer, native);
                    else
                        mon.UtilFunctions.HideTriggerVisual(triggerVisualizer, native);
                }
            }
        }
    }
}
