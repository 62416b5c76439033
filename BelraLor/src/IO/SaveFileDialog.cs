using BelraLor.Win32;

namespace BelraLor.IO
{
    /// <summary>
    /// Represents a common dialog box that allows the user to specify a drive, directory, and the name of a
    /// file to save.
    /// </summary>
    /// <remarks>
    /// Because the <see cref="SaveFileDialog"/> class inherits from the <see cref="FileDialog"/> class,
    /// you can use most of the members of <see cref="SaveFileDialog"/>, such as
    /// <see cref="FileDialog.Filter"/>, <see cref="FileDialog.FilterIndex"/>,
    /// <see cref="FileDialog.InitialDirectory"/>,  and <see cref="FileDialog.FileName"/>.
    /// </remarks>
    public sealed class SaveFileDialog : FileDialog
    {
        /// <summary>
        /// Shows the save file dialog.
        /// </summary>
        protected override bool ShowFileDialog(Win32Structs.Win32OpenFileName ofn)
        {
            // Same structure as the open dialog, passed to GetSaveFileNameW; the result is true
            // only when the user confirms a file.
            return Dlg32Wrapper.GetSaveFileNameW(ofn);
        }
    }
}
