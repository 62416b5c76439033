using System.Collections.Generic;

namespace DortaLor
{
    public partial class MTranslatedStringTable
    {
        public MTranslatedStringTable()
        {
            m_TranslatedStringTable = new Dictionary<string, MTranslatedString>();
            m_EditedTranslatedStrings = new HashSet<MTranslatedString>();
        }

        /// <summary>
        /// Reads the keys of a key file through the engine's string key map.
        /// </summary>
        public unsafe bool Load(string path)
        {
            ReleaseStringKeyMap();
            m_StringKeyMap = ls.Globals.StringKeyMap_Load(path);
            if (m_StringKeyMap == null)
                return false;
            int count = ls.Globals.StringKeyMap_GetCount(m_StringKeyMap);
            for (int i = 0; i < count; ++i)
            {
                EditTranslatedString(ls.Globals.StringKeyMap_GetKey(m_StringKeyMap, i), ls.Globals.StringKeyMap_GetContent(m_StringKeyMap, i));
            }
            return true;
        }

        private static unsafe void StringKeyMapDestroy(ls.ags* map)
        {
            ls.Globals.StringKeyMap_Destroy(map);
        }
    }
}
