using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

// Stand-in for the engine's serializer files: what an object visitor reads or writes is a list of
// rows (a key and its values), kept one row a line, values separated by tabs (tab, newline and
// backslash escaped).
namespace ls
{
    public static unsafe partial class Globals
    {
        public static List<string[]> ObjectVisitor_Read(ObjectVisitor* visitor, string path)
        {
            // The engine takes '\\' as a folder separator on every system.
            path = path.Replace('\\', System.IO.Path.DirectorySeparatorChar);
            string[] lines;
            try
            {
                lines = System.IO.File.ReadAllLines(path, Encoding.UTF8);
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
            List<string[]> rows = new List<string[]>();
            foreach (string line in lines)
            {
                if (line.Length == 0)
                    continue;
                string[] values = line.Split('\t');
                for (int i = 0; i < values.Length; ++i)
                    values[i] = Unescape(values[i]);
                rows.Add(values);
            }
            return rows;
        }

        public static bool ObjectVisitor_Write(ObjectVisitor* visitor, string path, List<string[]> rows)
        {
            path = path.Replace('\\', System.IO.Path.DirectorySeparatorChar);
            StringBuilder text = new StringBuilder();
            foreach (string[] row in rows)
            {
                for (int i = 0; i < row.Length; ++i)
                {
                    if (i > 0)
                        text.Append('\t');
                    text.Append(Escape(row[i] ?? string.Empty));
                }
                text.Append('\n');
            }
            try
            {
                System.IO.File.WriteAllText(path, text.ToString(), Encoding.UTF8);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        private static string Escape(string value)
        {
            return value.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string value)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < value.Length; ++i)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    char c = value[++i];
                    result.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    result.Append(value[i]);
                }
            }
            return result.ToString();
        }
    }
}
