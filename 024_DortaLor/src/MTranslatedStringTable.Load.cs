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
        /// Reads the keys of a key file.
        /// </summary>
        public bool Load(string path)
        {
            MObjectVisitor visitor = new MObjectVisitor();
            bool loaded = visitor.Load(path);
            if (loaded)
                Visit(visitor);
            visitor.Dispose();
            return loaded;
        }

        /// <summary>
        /// Reading takes each row (key, text) into the table; writing puts every key of the table
        /// into the visitor, in key order.
        /// </summary>
        public virtual bool Visit(MObjectVisitor visitor)
        {
            if (visitor.IsReading())
            {
                foreach (string[] row in visitor.Rows)
                {
                    if (row.Length > 0)
                        EditTranslatedString(row[0], row.Length > 1 ? row[1] : string.Empty);
                }
            }
            else
            {
                List<string> keys = new List<string>(m_TranslatedStringTable.Keys);
                keys.Sort(System.StringComparer.Ordinal);
                visitor.Rows.Clear();
                foreach (string key in keys)
                {
                    visitor.Rows.Add(new[] { key, m_TranslatedStringTable[key].Content });
                }
            }
            return true;
        }

        private static unsafe void StringKeyMapDestroy(ls.ags* map)
        {
            System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)map);
        }
    }
}
