/*
 * An interaction mode that switches between the running game and the editor. Activating it flushes
 * pending saves first, then shows the active icon and resumes the game; deactivating it shows the
 * sleep icon and pauses the game. A request made while the mode is already active passes control
 * back to the default mode through the interaction mode service. Both icons are loaded from the
 * assembly's embedded Icons resources, and m_Icon, Button and m_Active are inherited fields.
 */
using System;
using System.Resources;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;

namespace AlnoTix
{
    public sealed class GameInteractionMode : BaseInteractionMode
    {
        Image m_ActiveIcon;
        Image m_SleepIcon;
        public override string Name
        {
            get
            {
                return "Game";
            }
        }
        public override string ToolTip
        {
            get
            {
                return "Switch Game/Editor";
            }
        }
        public GameInteractionMode(object senderToListenTo)
            : base(senderToListenTo)
        {
            ResourceManager resManager = null;
            Assembly assembly = Assembly.GetExecutingAssembly();
            resManager = new ResourceManager("AlnoTix.Icons", assembly);

            m_SleepIcon = ((Bitmap)(resManager.GetObject("gameicon_sleep")));
            m_ActiveIcon = ((Bitmap)(resManager.GetObject("gameicon")));
            // The sleep icon is shown until Activate runs.
            m_Icon = m_SleepIcon;
        }

        public void OnInteractionModeButtonClicked(Object sender, MouseEventArgs e)
        {

        }

        public sealed override bool Activate()
        {
            SaveService saveService = (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? (SaveService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SaveService)):null;
            // If the save flush fails, activation stops here, before the icon or the game state
            // changes, so the editor stays in place.
            if (saveService != null && saveService.FlushSaveTasks() == false)
                return false;
            m_Icon = m_ActiveIcon;
            Button.Image = m_Icon;
            base.Activate();

            // restart game
            ToolFramework.Instance.Game.ResumeGame();
            
            return true;
        }

        public sealed override bool Deactivate()
        {
            m_Icon = m_SleepIcon;
            Button.Image = m_Icon;
            base.Deactivate();

            // pause game
            ToolFramework.Instance.Game.PauseGame();

            return true;
        }

        public sealed override bool RequestActivated()
        {
            // Only an already active mode reacts: it switches to the default mode and reports the
            // request as handled; otherwise false is returned.
            if (m_Active)
            {
                InteractionModeService interactionModeService = (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService)):null;
                interactionModeService.ActivateDefaultInteractionMode();
                return true;
            }
            return false;
        }
    }
}
