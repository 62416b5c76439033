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
        /// A key file row holds the key, its handle, text, speakers, extra data and stub flag.
        /// Reading takes each row's key, text and speakers into the table; writing puts every key
        /// of the table into the visitor, in key order.
        /// </summary>
        public virtual bool Visit(MObjectVisitor visitor)
        {
            if (visitor.IsReading())
            {
                foreach (string[] row in visitor.Rows)
                {
                    if (row.Length == 0 || string.IsNullOrEmpty(row[0]))
                        continue;
                    EditTranslatedString(row[0], row.Length > 2 ? row[2] : string.Empty);
                    m_TranslatedStringTable[row[0]].Speaker = row.Length > 3 ? row[3] : string.Empty;
                }
            }
            else
            {
                List<string> keys = new List<string>(m_TranslatedStringTable.Keys);
                keys.Sort(System.StringComparer.Ordinal);
                visitor.Rows.Clear();
                foreach (string key in keys)
                {
                    MTranslatedString ts = m_TranslatedStringTable[key];
                    visitor.Rows.Add(new[] { key, string.Empty, ts.Content, ts.Speaker ?? string.Empty });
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
