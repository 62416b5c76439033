/*
 * Holds recent project entries in a list whose reference is readonly but whose contents can
 * change.
 */
using System.Collections.Generic;

namespace DortaLor
{
    public class RecentProjectsMetaData
    {
        public readonly List<string> m_Recents = new List<string>();
    }
}
