/*
 * Declares the data shapes of the Windows layer. These are a value type wrapping a file attribute
 * word, plus two sequential Unicode layouts: one for a folder-search entry and one for the
 * settings and results of a common file dialog. Win32Helper produces Win32FileAttributes and
 * File.Exists tests them. FileDialog fills a Win32OpenFileName, and Dlg32Wrapper writes the chosen
 * file back into that same object.
 */
using System;
using System.Runtime.InteropServices;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

namespace BelraLor.Win32
{
    public static class Win32Structs
    {
        /// <summary>
        /// Attribute word of a file; INVALID_FILE_ATTRIBUTES when the file does not exist.
        /// </summary>
        public struct Win32FileAttributes
        {
            /// <summary>
            /// default(Win32FileAttributes) holds 0, which is valid and has no attribute set,
            /// because only the all-ones word is invalid.
            /// </summary>
            private readonly uint m_Value;

            public Win32FileAttributes(uint value)
            {
                m_Value = value;
            }

            public static Win32FileAttributes Invalid
            {
                // A new value is built on every read, while the named attributes below are created
                // once.
                get { return new Win32FileAttributes((uint)Win32Enums.EFileAttributes.INVALID_FILE_ATTRIBUTES); }
            }

            public static readonly Win32FileAttributes ReadOnly = new Win32FileAttributes((uint)Win32Enums.EFileAttributes.FILE_ATTRIBUTE_READONLY);
            public static readonly Win32FileAttributes Hidden = new Win32FileAttributes((uint)Win32Enums.EFileAttributes.FILE_ATTRIBUTE_HIDDEN);
            public static readonly Win32FileAttributes Directory = new Win32FileAttributes((uint)Win32Enums.EFileAttributes.FILE_ATTRIBUTE_DIRECTORY);
            public static readonly Win32FileAttributes Normal = new Win32FileAttributes((uint)Win32Enums.EFileAttributes.FILE_ATTRIBUTE_NORMAL);

            public static Win32FileAttributes operator |(Win32FileAttributes a, Win32FileAttributes b)
            {
                // For example, ReadOnly | Hidden gives 0x3. Combining anything with Invalid gives
                // the all-ones word, which stays invalid.
                return new Win32FileAttributes(a.m_Value | b.m_Value);
            }

            public bool IsValid
            {
                get { return m_Value != (uint)Win32Enums.EFileAttributes.INVALID_FILE_ATTRIBUTES; }
            }

            /// <summary>
            /// False for an invalid word, so a missing file has no attribute.
            /// </summary>
            public bool HasAttribute(Win32Enums.EFileAttributes attribute)
            {
                // Every bit of attribute must be set. For example, 0x3 has READONLY, but a
                // directory query on it is false.
                return IsValid && (m_Value & (uint)attribute) == (uint)attribute;
            }

            public static explicit operator uint(Win32FileAttributes attributes)
            {
                return attributes.m_Value;
            }

            public static explicit operator Win32FileAttributes(uint value)
            {
                return new Win32FileAttributes(value);
            }

            public override string ToString()
            {
                // Gives the flag names joined by commas. For example, 0x3 gives
                // FILE_ATTRIBUTE_READONLY and FILE_ATTRIBUTE_HIDDEN, and the all-ones word gives
                // INVALID_FILE_ATTRIBUTES. Any bit with no name makes the result a plain number.
                return ((Win32Enums.EFileAttributes)m_Value).ToString();
            }
        }

        /// <summary>
        /// One entry of a folder search.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct Win32FindData
        {
            public Win32Enums.EFileAttributes dwFileAttributes;
            public FILETIME ftCreationTime;
            public FILETIME ftLastAccessTime;
            public FILETIME ftLastWriteTime;
            /// <summary>
            /// The size is split across two words: size = nFileSizeHigh × 2^32 + nFileSizeLow. For
            /// example, high 1 and low 0 is 4294967296 bytes.
            /// </summary>
            public uint nFileSizeHigh;
            public uint nFileSizeLow;
            public uint dwReserved0;
            public uint dwReserved1;
            /// <summary>
            /// These are inline buffers of fixed length within the layout: 260 characters for the
            /// name and 14 for the short name.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string cFileName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
            public string cAlternateFileName;
        }

        /// <summary>
        /// Settings and results of a common file dialog.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class Win32OpenFileName
        {
            /// <summary>
            /// Set from the marshalled size of this layout, so it follows any change to the fields.
            /// </summary>
            public int lStructSize = Marshal.SizeOf(typeof(Win32OpenFileName));
            public IntPtr hwndOwner;
            public IntPtr hInstance;
            public string lpstrFilter;
            public string lpstrCustomFilter;
            public int nMaxCustFilter;
            public int nFilterIndex;
            /// <summary>
            /// Carries the initial name in, and carries the chosen name or the '\0'-joined names
            /// out.
            /// </summary>
            public string lpstrFile;
            public int nMaxFile = Win32Helper.s_LongPathMax;
            public string lpstrFileTitle;
            public int nMaxFileTitle;
            public string lpstrInitialDir;
            public string lpstrTitle;
            public Win32Enums.EOpenFileNameFlags Flags;
            public short nFileOffset;
            public short nFileExtension;
            public string lpstrDefExt;
            public IntPtr lCustData;
            public IntPtr lpfnHook;
            public string lpTemplateName;
            public IntPtr pvReserved;
            public int dwReserved;
            public int FlagsEx;
        }
    }
}
