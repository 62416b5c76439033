using System;
using System.Runtime.InteropServices;

namespace EoCPlugin
{
    /// <summary>
    /// Native character buffers for the engine's template setters that take arrays of strings.
    /// </summary>
    public static class TemplateArrays
    {
        /// <summary>
        /// One ANSI buffer per string (an empty one for null); buffers of the old array are freed
        /// first. The buffers stay valid until they are handed back as old.
        /// </summary>
        public static IntPtr[] GetNewCharArrayPtrArray(string[] values, IntPtr[] old)
        {
            if (old != null)
            {
                foreach (IntPtr buffer in old)
                    Marshal.FreeHGlobal(buffer);
            }
            IntPtr[] result = new IntPtr[values.Length];
            for (int i = 0; i < values.Length; ++i)
                result[i] = Marshal.StringToHGlobalAnsi(values[i] ?? string.Empty);
            return result;
        }
    }
}
