/*
 * Event data that carries the Guids of deleted entities as a set.
 */
using System;
using System.Collections.Generic;

namespace AlnoTix
{
    public class EntitiesDeletedEventArgs : EventArgs
    {
        private HashSet<Guid> deletedEntities;

        public HashSet<Guid> DeletedEntities
        {
            get { return deletedEntities; }
            set { deletedEntities = value; }
        }

        /// <summary>
        /// The given set is stored by reference, not copied, and null is not checked.
        /// </summary>
        public EntitiesDeletedEventArgs(HashSet<Guid> deletedEntities)
        {
            DeletedEntities = deletedEntities;
        }
    }
}
