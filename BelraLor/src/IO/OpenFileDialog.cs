using BelraLor.Win32;

namespace BelraLor.IO
{
    #region Open File Dialog

    /// <summary>
    /// Represents class to work with the common dialog box that allows the user to specify a drive,
    /// directory, and the name of a file to open.
    /// </summary>
    /// <remarks>
    /// Because the <see cref="OpenFileDialog"/> class inherits from the <see cref="FileDialog"/> class,
    /// you can use most of the members of <see cref="OpenFileDialog"/>,
    /// such as <see cref="FileDialog.Filter"/>, <see cref="FileDialog.FilterIndex"/>,
    /// <see cref="FileDialog.InitialDirectory"/>, and <see cref="FileDialog.FileName"/>.
    /// </remarks>
    public sealed class OpenFileDialog : FileDialog
    {
        /// <summary>
        /// Shows the open file dialog.
        /// </summary>
        protected override bool ShowFileDialog(Win32Structs.Win32OpenFileName ofn)
        {
            // The dialog is chosen by the override: the same Win32OpenFileName structure goes to
            // GetOpenFileNameW here.
            return Dlg32Wrapper.GetOpenFileNameW(ofn);
        }
    }

    #endregion
}
