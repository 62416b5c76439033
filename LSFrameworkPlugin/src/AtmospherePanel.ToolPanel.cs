using System;

namespace DortaLor
{
    public partial class AtmospherePanel
    {
        /// <summary>
        /// The panel has nothing to do when the client editor starts or stops.
        /// </summary>
        public virtual EventHandler ClientEditorStartedHandler
        {
            get { return null; }
        }

        public virtual EventHandler ClientEditorStoppedHandler
        {
            get { return null; }
        }

        public void Save()
        {
            m_AtmosphereManager.Save();
        }
    }
}
