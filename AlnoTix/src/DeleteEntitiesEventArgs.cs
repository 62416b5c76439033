/*
 * Event data carrying a set of entity Guids to delete; the constructor keeps the caller's set
 * itself without copying it, so later changes to that set show through EntitiesToDelete, and any
 * handler can replace it.
 */
#region Using
using System;
using System.Collections.Generic;
#endregion

namespace AlnoTix
{
    #region class DeleteEntitiesEventArgs
    public class DeleteEntitiesEventArgs : EventArgs
    {
        #region Data Members
        private HashSet<Guid> m_EntitiesToDelete;
        #endregion

        #region Properties
        public HashSet<Guid> EntitiesToDelete
        {
            get { return m_EntitiesToDelete; }
            set { m_EntitiesToDelete = value; }
        }
        #endregion

        #region Constructor
        public DeleteEntitiesEventArgs(HashSet<Guid> entities): base()
        {
            EntitiesToDelete = entities;
        }
        #endregion
    }
    #endregion
}
