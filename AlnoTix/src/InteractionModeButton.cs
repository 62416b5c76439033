using BelraLor.Commands;
using EditorFramework.MVVM.ViewModels;

namespace AlnoTix
{
    /// <summary>
    /// Toolbar toggle of one interaction mode: a click activates the mode through the interaction
    /// mode service, a right click shows the mode's options, and Checked follows the active mode.
    /// </summary>
    public class InteractionModeButton : ToolToggleViewModel
    {
        private IInteractionMode m_InteractionMode;
        private System.Drawing.Image m_Image;

        public InteractionModeButton(IInteractionMode interactionMode)
        {
            m_InteractionMode = interactionMode;
            CheckOnClick = false;
            Command = new DelegateCommand(new System.Action<object>(this.OnClick));
            RightClickCommand = new DelegateCommand(new System.Action<object>(this.OnRightClick));
        }

        public IInteractionMode InteractionMode
        {
            get { return m_InteractionMode; }
        }

        public System.Drawing.Image Image
        {
            get { return m_Image; }
            set
            {
                m_Image = value;
                if (value != null)
                    SetImageSource(value);
            }
        }

        /// <summary>
        /// Takes name, tool tip and icon from the mode. The mode creates its button before its own
        /// constructor has set them, so the service calls this when it registers the mode.
        /// </summary>
        public void Refresh()
        {
            Name = m_InteractionMode.Name;
            ToolTipText = m_InteractionMode.ToolTip;
            if (m_InteractionMode.Icon != null && m_InteractionMode.Icon != m_Image)
                Image = m_InteractionMode.Icon;
        }

        private static InteractionModeService Service
        {
            get
            {
                if (ToolFramework.Instance == null || ToolFramework.Instance.ServiceManagerInstance == null)
                    return null;
                return (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
            }
        }

        private void OnClick(object parameter)
        {
            InteractionModeService service = Service;
            if (service != null)
                service.Activate(m_InteractionMode);
            // A refused switch leaves the button showing the real state.
            Checked = m_InteractionMode.IsActive;
        }

        private void OnRightClick(object parameter)
        {
            InteractionModeService service = Service;
            if (service != null)
                service.ShowOptions(m_InteractionMode);
        }
    }
}
