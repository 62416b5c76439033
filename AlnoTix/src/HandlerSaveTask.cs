/*
 * Runs a SaveTaskHandler as a SaveTask. Execute calls the handler's DoSave, and both success and
 * cancel detach the task from the handler and then run DoCleanSave.
 */
using BelraLor;
using BelraLor.VersionControl;

namespace AlnoTix
{
    public class HandlerSaveTask : SaveTask
    {
        private SaveTaskHandler m_Manager;

        public HandlerSaveTask(SaveTaskHandler manager)
            : base(manager.Name)
        {
            m_Manager = manager;
        }

        protected override bool Execute()
        {
            return m_Manager.DoSave();
        }

        protected override void CleanOnSuccess()
        {
            SaveTaskHandler manager = m_Manager;
            manager.RemoveSaveTask();
            manager.DoCleanSave();
            base.CleanOnSuccess();
        }
        protected override bool Cancel()
        {
            SaveTaskHandler manager = m_Manager;
            manager.RemoveSaveTask();
            // Cancel returns the cleanup's result, while the success path discards it and then
            // runs the base cleanup.
            return manager.DoCleanSave();
        }
    }
}
