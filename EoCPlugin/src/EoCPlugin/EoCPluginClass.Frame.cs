using AlnoTix;

namespace EoCPlugin
{
    /// <summary>
    /// The game's frames run on the editor's tick. A level loaded in the editor stands still: at
    /// the frame after the level has loaded, the game pauses the level's client, which tells the
    /// editor (ClientGamePaused) that the level is ready to work on.
    /// </summary>
    public partial class EoCPluginClass : IUpdateable
    {
        private void PauseClientAtNextFrame()
        {
            TickService ticks = ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>();
            if (ticks != null)
                ticks.AddUpdateableObject(this);
        }

        public void Update(double currentTime, float deltaTime)
        {
            ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>().RemoveUpdateableObject(this);
            if (m_CurrentLevel != null)
            {
                m_Paused = true;
                NotifyGamePaused();
            }
        }
    }
}
