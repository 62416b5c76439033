using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Saves the atmospheres when the save service runs its tasks.
    /// </summary>
    public class AtmosphereSaveTask : SaveTask
    {
        private readonly MAtmosphereManager m_Manager;

        public AtmosphereSaveTask(MAtmosphereManager manager)
            : base("Atmospheres")
        {
            m_Manager = manager;
        }

        protected override bool Execute()
        {
            return m_Manager.Save();
        }

        protected override bool Cancel()
        {
            m_Manager.CancelSave();
            return true;
        }
    }
}
