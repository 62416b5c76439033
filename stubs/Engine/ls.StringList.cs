/*
 * Strings live in a static dictionary keyed by the list's address, and Items adds an empty entry
 * for any address it lacks.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

// Stand-in for the engine's list of strings (ls::StringList), kept beside the native handle.
namespace ls
{
    public unsafe struct StringList
    {
        private static readonly Dictionary<System.IntPtr, List<string>> s_Items = new Dictionary<System.IntPtr, List<string>>();

        private int m_Id;

        public static StringList* Create()
        {
            StringList* list = (StringList*)Marshal.AllocHGlobal(sizeof(StringList));
            *list = default(StringList);
            s_Items[(System.IntPtr)list] = new List<string>();
            return list;
        }

        public static void Destroy(StringList* list)
        {
            s_Items.Remove((System.IntPtr)list);
            Marshal.FreeHGlobal((System.IntPtr)list);
        }

        public static List<string> Items(StringList* list)
        {
            List<string> items;
            if (!s_Items.TryGetValue((System.IntPtr)list, out items))
            {
                items = new List<string>();
                s_Items[(System.IntPtr)list] = items;
            }
            return items;
        }
    }
}
