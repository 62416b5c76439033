using System;

namespace BelraLor.VersionControl
{
    /// <summary>
    /// Modifiers of a file's type in the depot.
    /// </summary>
    [Flags]
    public enum FileTypeModifier
    {
        None = 0x000,
        ModTime = 0x001,
        Exec = 0x002,
        KeywordsAll = 0x004,
        KeywordsLimited = 0x008,
        FullRevisions = 0x010,
        CompressedFiles = 0x020,
        RCSDeltaFiles = 0x040,
        ExclusiveOpen = 0x080,
        Archive = 0x100,
        HeadrevLimited = 0x200,
        RevisionsLimited = 0x400
    }

    /// <summary>
    /// Type of a file in the depot, as far as the editor uses it.
    /// </summary>
    public class FileType
    {
        public static FileType None
        {
            get { return new FileType(); }
        }

        public FileTypeModifier Modifiers { get; set; }

        public bool IsExclusiveOpen
        {
            get { return (Modifiers & FileTypeModifier.ExclusiveOpen) != 0; }
        }
    }

    /// <summary>
    /// One submitted revision of a file.
    /// </summary>
    public class FileVersionInfo
    {
        public int VersionNumber { get; set; }
        public int ChangelistId { get; set; }
        public string Description { get; set; }
        public DateTime SubmitDate { get; set; }
        public string SubmittedBy { get; set; }
    }

    /// <summary>
    /// Connection settings of the active version-control backend.
    /// </summary>
    public class Configuration
    {
        public string ServerAddress { get; set; }
        public string UserName { get; set; }
        public string Workspace { get; set; }
    }
}
