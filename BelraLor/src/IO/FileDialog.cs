/*
 * Collects file-dialog settings from the caller and packs them, with matching flags, into a
 * Win32OpenFileName. The derived class shows the dialog through ShowFileDialog, and on success the
 * chosen names and filter are read back out of the same object. FileName and FileNames share
 * state: FileNames holds the last result, and m_FileName holds either the name the caller set or
 * the first chosen file, which seeds the next showing.
 */
using System;
using System.Windows.Forms;
using BelraLor.Win32;

namespace BelraLor.IO
{
    /// <summary>
    /// Base of <see cref="OpenFileDialog"/> and <see cref="SaveFileDialog"/>: holds the dialog
    /// settings, fills the common dialog structure and reads the chosen file back.
    /// </summary>
    public abstract class FileDialog
    {
        private string m_FileName = string.Empty;

        public string Filter { get; set; }
        /// <summary>
        /// The filter index is one-based, as in the common dialog, so 1 selects the first pattern
        /// pair of Filter.
        /// </summary>
        public int FilterIndex { get; set; } = 1;
        public Path InitialDirectory { get; set; }
        public string Title { get; set; }
        public string DefaultExt { get; set; }
        public bool RestoreDirectory { get; set; }
        public bool Multiselect { get; set; }
        public bool CheckFileExists { get; set; }
        public bool OverwritePrompt { get; set; } = true;

        public string FileName
        {
            get { return FileNames.Length > 0 ? FileNames[0] : m_FileName; }
            set
            {
                m_FileName = value ?? string.Empty;
                // Clearing the last result makes the getter return the name just set until the
                // dialog chooses new files.
                FileNames = new string[0];
            }
        }

        public string[] FileNames { get; private set; } = new string[0];

        public DialogResult ShowDialog()
        {
            return ShowDialog(null);
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            var ofn = new Win32Structs.Win32OpenFileName();
            ofn.hwndOwner = owner != null ? owner.Handle : IntPtr.Zero;
            ofn.lpstrFilter = Filter;
            ofn.nFilterIndex = FilterIndex;
            ofn.lpstrFile = m_FileName;
            ofn.lpstrInitialDir = InitialDirectory != null ? InitialDirectory.StringPath : null;
            ofn.lpstrTitle = Title;
            ofn.lpstrDefExt = DefaultExt;
            ofn.Flags = Win32Enums.EOpenFileNameFlags.OFN_EXPLORER | Win32Enums.EOpenFileNameFlags.OFN_PATHMUSTEXIST;
            if (Multiselect)
                ofn.Flags |= Win32Enums.EOpenFileNameFlags.OFN_ALLOWMULTISELECT;
            if (CheckFileExists)
                ofn.Flags |= Win32Enums.EOpenFileNameFlags.OFN_FILEMUSTEXIST;
            if (OverwritePrompt)
                ofn.Flags |= Win32Enums.EOpenFileNameFlags.OFN_OVERWRITEPROMPT;
            if (RestoreDirectory)
                ofn.Flags |= Win32Enums.EOpenFileNameFlags.OFN_NOCHANGEDIR;

            // A cancel leaves FilterIndex, FileNames and m_FileName as they were.
            if (!ShowFileDialog(ofn))
                return DialogResult.Cancel;

            FilterIndex = ofn.nFilterIndex;
            // Several chosen names arrive joined by '\0', so text holding a.txt, '\0', b.txt
            // yields two entries, and null or empty text yields none.
            FileNames = (ofn.lpstrFile ?? string.Empty).Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
            // This must follow the assignment above. FileName now returns the first new entry, or
            // keeps the old name when no entry came back.
            m_FileName = FileName;
            return DialogResult.OK;
        }

        /// <summary>
        /// Shows the dialog of the derived class; true when the user chose a file.
        /// </summary>
        protected abstract bool ShowFileDialog(Win32Structs.Win32OpenFileName ofn);
    }
}
