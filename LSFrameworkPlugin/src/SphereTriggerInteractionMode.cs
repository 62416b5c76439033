using System;
using ls;
using AlnoTix;

// Import math classes without the AlnoTix
// prefix
using Vector3 = BelraLor.Vector3;
using Ray = AlnoTix.Ray;

namespace DortaLor
{
    /// <summary>
    /// Sphere Trigger Interaction Mode.
    /// </summary>
    public class SphereTriggerInteractionMode : BaseTriggerInteractionMode
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="senderToListenTo">Object to listen to.</param>
        public SphereTriggerInteractionMode(object senderToListenTo)
            : base(senderToListenTo) { }

        /// <summary>
        /// Name property, Sphere Trigger.
        /// </summary>
        public override string Name
        {
            get { return "Sphere Trigger"; }
        }
        
        /// <summary>
        /// Mouse down event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event parameters.</param>
        public override void MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == ToolFramework.Instance.CurrentControlScheme.SelectButton)
            {
                InteractionModeService interaction = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
                if (interaction != null)
                    interaction.ActivatePreviousInteractionMode();
            }
        }
    }
}
