/*
 * Wraps an AiGridManager as a save task named "AiGrid"; running the task calls the owner's Save
 * and returns its success flag.
 */
using System.Xml.Serialization;
using eoc;
using l;
using DortaLor;
using AlnoTix;
using GameObjects;

namespace EoCPlugin
{
    public class AiGridSaveTask : SaveTask
    {
        private AiGridManager m_Owner;

        public AiGridSaveTask(AiGridManager owner) : base("AiGrid")
        {
            this.m_Owner = owner;
        }

        protected override bool Execute()
        {
            return this.m_Owner.Save();
        }
    }
}
