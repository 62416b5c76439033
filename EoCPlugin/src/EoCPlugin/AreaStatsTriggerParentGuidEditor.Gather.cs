/*
 * Rebuilds m_TriggersList by scanning every entity controller named m_ControllerType and keeping
 * each MEoCTrigger of type m_EntityType whose trigger type is StatsArea, recorded by name and GUID
 * text.
 */
using AlnoTix;
using EoCPluginCSharp;

namespace EoCPlugin
{
    public partial class AreaStatsTriggerParentGuidEditor
    {
        /// <summary>
        /// Lists the stats area triggers of the loaded level as the choices of the window.
        /// </summary>
        private void GatherStatTriggersInLevel()
        {
            // Cleared first so that calling this again does not pile up duplicate entries.
            m_TriggersList.Clear();
            foreach (EntityController controller in EntityController.AllControllers)
            {
                if (controller.Name != m_ControllerType)
                    continue;
                foreach (Entity entity in controller.Objects.Values)
                {
                    // Entities that are not MEoCTrigger come back as null here and are skipped by
                    // the check below.
                    MEoCTrigger trigger = entity as MEoCTrigger;
                    if (trigger != null && trigger.TypeId == m_EntityType && trigger.TriggerType == ETriggerType.StatsArea)
                        m_TriggersList.Add(new StatsTrigger { Name = trigger.Name, Guid = trigger.GUID.ToString() });
                }
            }
        }
    }
}
