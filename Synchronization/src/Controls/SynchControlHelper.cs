/*
 * Holds one process-wide dictionary from control Name to SynchControl; RegisterSynchControl adds
 * or replaces entries, and the setter swaps the whole dictionary for every user at once.
 */
using System.Collections.Generic;

namespace Synchronization.Controls
{
    class SynchControlHelper
    {
        private static System.Collections.Generic.Dictionary<string, SynchControl> hashkeysOfControlData = new System.Collections.Generic.Dictionary<string, SynchControl>();

        public static System.Collections.Generic.Dictionary<string, SynchControl> Hashes
        {
            get
            {
                return hashkeysOfControlData;
            }

            set
            {
                hashkeysOfControlData = value;
            }
        }
    }
}
