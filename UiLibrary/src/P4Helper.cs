using AlnoTix;

namespace UiLibrary
{
    /// <summary>
    /// Version-control steps around writing an editor's file, through the framework's file access.
    /// </summary>
    public sealed class P4Helper
    {
        public static P4Helper Instance { get; } = new P4Helper();

        private P4Helper()
        {
        }

        /// <summary>
        /// Makes an existing file writable (checked out) before it is overwritten; false when it
        /// can't be.
        /// </summary>
        public bool SaveFile(string fileName)
        {
            return FileAccess.Instance.PrepareForSave(fileName);
        }

        /// <summary>
        /// Adds a newly written file to version control.
        /// </summary>
        public bool CreateFile(string fileName)
        {
            return FileAccess.Instance.PrepareForSave(fileName);
        }

        /// <summary>
        /// Opens a file for edit; true when it is writable afterwards.
        /// </summary>
        public bool OpenFile(string fileName)
        {
            return FileAccess.Instance.OpenFile(fileName) == EFileRights.Write;
        }
    }
}
