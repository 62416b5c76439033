/*
 * Saves a material grid manager as a named save task, and reports success as whatever the
 * manager's Save returns.
 */
using DortaLor;
using AlnoTix;

namespace EoCPlugin
{
    public class MaterialGridSaveTask : SaveTask
    {
        private MaterialGridManager m_Owner;
        public MaterialGridSaveTask(MaterialGridManager owner)
            : base("MaterialGrid")
        {
            m_Owner = owner;
        }


        protected override bool Execute()
        {
            return m_Owner.Save();
        }
    }
}
