/*
 * Holds the Windows bit values for file attributes and common-dialog flags, plus an extension that
 * tests attribute bits. Win32FileAttributes and Win32Helper convert between these bits and
 * System.IO.FileAttributes with plain casts, which works because the values match. FileDialog sets
 * the dialog flags and Dlg32Wrapper reads them back.
 */
using System;

namespace BelraLor.Win32
{
    public static class Win32Enums
    {
        /// <summary>
        /// File attribute bits; the values are those of the Windows file calls (and of
        /// System.IO.FileAttributes).
        /// </summary>
        [Flags]
        public enum EFileAttributes : uint
        {
            FILE_ATTRIBUTE_READONLY = 0x00000001,
            FILE_ATTRIBUTE_HIDDEN = 0x00000002,
            FILE_ATTRIBUTE_SYSTEM = 0x00000004,
            FILE_ATTRIBUTE_DIRECTORY = 0x00000010,
            FILE_ATTRIBUTE_ARCHIVE = 0x00000020,
            FILE_ATTRIBUTE_DEVICE = 0x00000040,
            FILE_ATTRIBUTE_NORMAL = 0x00000080,
            FILE_ATTRIBUTE_TEMPORARY = 0x00000100,
            FILE_ATTRIBUTE_SPARSE_FILE = 0x00000200,
            FILE_ATTRIBUTE_REPARSE_POINT = 0x00000400,
            FILE_ATTRIBUTE_COMPRESSED = 0x00000800,
            FILE_ATTRIBUTE_OFFLINE = 0x00001000,
            FILE_ATTRIBUTE_NOT_CONTENT_INDEXED = 0x00002000,
            FILE_ATTRIBUTE_ENCRYPTED = 0x00004000,

            /// <summary>
            /// The bits that SetFileAttributes may change.
            /// </summary>
            CHANGEABLE_ATTRIBUTES = FILE_ATTRIBUTE_READONLY | FILE_ATTRIBUTE_HIDDEN | FILE_ATTRIBUTE_SYSTEM |
                                    FILE_ATTRIBUTE_ARCHIVE | FILE_ATTRIBUTE_NORMAL | FILE_ATTRIBUTE_TEMPORARY |
                                    FILE_ATTRIBUTE_OFFLINE | FILE_ATTRIBUTE_NOT_CONTENT_INDEXED,

            /// <summary>
            /// All 32 bits are set, which is why the enum is based on uint.
            /// </summary>
            INVALID_FILE_ATTRIBUTES = 0xFFFFFFFF
        }

        /// <summary>
        /// Flags of the common file dialogs.
        /// </summary>
        [Flags]
        public enum EOpenFileNameFlags : int
        {
            OFN_READONLY = 0x00000001,
            OFN_OVERWRITEPROMPT = 0x00000002,
            OFN_HIDEREADONLY = 0x00000004,
            OFN_NOCHANGEDIR = 0x00000008,
            /// <summary>
            /// With this flag, Dlg32Wrapper returns all chosen names joined by '\0'.
            /// </summary>
            OFN_ALLOWMULTISELECT = 0x00000200,
            OFN_PATHMUSTEXIST = 0x00000800,
            OFN_FILEMUSTEXIST = 0x00001000,
            OFN_CREATEPROMPT = 0x00002000,
            OFN_EXPLORER = 0x00080000,
            OFN_LONGNAMES = 0x00200000
        }
    }

    public static class Win32EnumsExtension
    {
        public static bool HasAttribute(this Win32Enums.EFileAttributes attributes, Win32Enums.EFileAttributes attribute)
        {
            // Every bit of attribute must be set, so READONLY | HIDDEN needs both, and an empty
            // attribute always gives true. Unlike Win32FileAttributes.HasAttribute, there is no
            // validity check here, so INVALID_FILE_ATTRIBUTES reports every attribute as present.
            return (attributes & attribute) == attribute;
        }
    }
}
