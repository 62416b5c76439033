namespace DortaLor
{
    public partial class AnimationPreviewPanel
    {
        public AnimationPreviewPanel(AnimationsDialog animationsDialog)
        {
            m_AnimationsDialog = animationsDialog;
            InitializePanel();
        }

        public bool IsPaused
        {
            get { return m_PlayerPaused; }
        }

        /// <summary>
        /// Shows the visual of the resource in the preview scene.
        /// </summary>
        public unsafe void SwitchActiveVisual(VisualResource visualResource)
        {
            RemoveActiveVisual();
            m_VisualResource = visualResource;
            if (visualResource != null)
                m_ActiveVisual = ls.Globals.Visual_Create(visualResource.GUID.ToString());
        }

        public unsafe void RemoveActiveVisual()
        {
            if (m_ActiveVisual != null)
            {
                ls.Globals.Visual_Destroy(m_ActiveVisual);
                m_ActiveVisual = null;
            }
            m_VisualResource = null;
        }

        public unsafe void RemoveGridVisual()
        {
            if (m_GridVisual != null)
            {
                ls.Globals.Visual_Destroy(m_GridVisual);
                m_GridVisual = null;
            }
        }

        /// <summary>
        /// Plays the animation from its start on the shown visual.
        /// </summary>
        public void PlayAnimation(string animationName)
        {
            m_PlayerType = EPlayerType.DONT_CARE;
            m_PlayerCurrentTransition = null;
            m_PlayerCurrentAnimation = animationName;
            m_PlayerClock = 0;
            m_PlayerRestartRequested = true;
        }

        /// <summary>
        /// Moves the player clock to the offset, in seconds.
        /// </summary>
        public void SetAnimationOffset(float offset)
        {
            m_PlayerClock = offset;
        }
    }
}
