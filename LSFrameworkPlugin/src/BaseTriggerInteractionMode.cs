using ls;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Base Trigger Interaction Mode.
    /// </summary>
    public abstract class BaseTriggerInteractionMode : BaseInteractionMode
    {
        /// <summary>
        /// Current trigger template object, if any.
        /// </summary>
        protected MGameObjectTemplate m_Trigger;
        /// <summary>
        /// Current native trigger object, if any.
        /// </summary>
        protected unsafe Trigger* m_NativeTrigger;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="senderToListenTo">Object to listen to.</param>
        public unsafe BaseTriggerInteractionMode(object senderToListenTo)
            : base(senderToListenTo)
        {
            // Both start out null; subclasses check for null before touching the trigger.
            m_Trigger = null;
            m_NativeTrigger = null;
        }

        /// <summary>
        /// Sets the current trigger, both the native one
        /// and its wrapper.
        /// </summary>
        /// <param name="trigger">Trigger template.</param>
        /// <param name="nativeTrigger">Native trigger.</param>
        public virtual unsafe void SetTrigger(MGameObjectTemplate trigger, Trigger* nativeTrigger)
        {
            // Wrapper and native pointer are always set together, so they describe the same
            // trigger; callers must keep the native pointer valid while this mode holds it.
            m_Trigger = trigger;
            m_NativeTrigger = nativeTrigger;
        }
    }
}
