/*
 * Shows the open or save dialog described by a Win32OpenFileName through the matching Windows
 * Forms dialog. The public methods copy the flags specific to each dialog. Show copies the shared
 * fields and flags, shows the dialog, and writes the result back into the same object.
 */
using System.Windows.Forms;

namespace BelraLor.Win32
{
    /// <summary>
    /// The common file dialogs. They are shown through the Windows Forms dialogs, which take the
    /// same settings, and the chosen file and filter are written back into the structure.
    /// </summary>
    public static class Dlg32Wrapper
    {
        public static bool GetOpenFileNameW(Win32Structs.Win32OpenFileName ofn)
        {
            using (var dialog = new System.Windows.Forms.OpenFileDialog())
            {
                // The open dialog takes only the multiselect and file-must-exist bits from Flags,
                // and the save dialog below takes only the overwrite and create prompts.
                dialog.Multiselect = (ofn.Flags & Win32Enums.EOpenFileNameFlags.OFN_ALLOWMULTISELECT) != 0;
                dialog.CheckFileExists = (ofn.Flags & Win32Enums.EOpenFileNameFlags.OFN_FILEMUSTEXIST) != 0;
                return Show(dialog, ofn);
            }
        }

        public static bool GetSaveFileNameW(Win32Structs.Win32OpenFileName ofn)
        {
            using (var dialog = new System.Windows.Forms.SaveFileDialog())
            {
                dialog.OverwritePrompt = (ofn.Flags & Win32Enums.EOpenFileNameFlags.OFN_OVERWRITEPROMPT) != 0;
                dialog.CreatePrompt = (ofn.Flags & Win32Enums.EOpenFileNameFlags.OFN_CREATEPROMPT) != 0;
                return Show(dialog, ofn);
            }
        }

        private static bool Show(System.Windows.Forms.FileDialog dialog, Win32Structs.Win32OpenFileName ofn)
        {
            // Null fields become empty strings before they reach the Windows Forms properties.
            dialog.Filter = ofn.lpstrFilter ?? string.Empty;
            dialog.FilterIndex = ofn.nFilterIndex;
            dialog.FileName = ofn.lpstrFile ?? string.Empty;
            dialog.InitialDirectory = ofn.lpstrInitialDir ?? string.Empty;
            dialog.Title = ofn.lpstrTitle ?? string.Empty;
            dialog.DefaultExt = ofn.lpstrDefExt ?? string.Empty;
            dialog.RestoreDirectory = (ofn.Flags & Win32Enums.EOpenFileNameFlags.OFN_NOCHANGEDIR) != 0;

            // Control.FromHandle yields null for a window that is not a Windows Forms control, and
            // the dialog is then shown without that owner.
            var owner = ofn.hwndOwner != System.IntPtr.Zero ? Control.FromHandle(ofn.hwndOwner) : null;
            if (dialog.ShowDialog(owner) != DialogResult.OK)
                return false;

            // Win32OpenFileName is a class, so these writes are seen by the caller after this
            // method returns.
            ofn.lpstrFile = dialog.FileName;
            ofn.nFilterIndex = dialog.FilterIndex;
            var openDialog = dialog as System.Windows.Forms.OpenFileDialog;
            if (openDialog != null && openDialog.Multiselect)
                ofn.lpstrFile = string.Join("\0", openDialog.FileNames);
            return true;
        }
    }
}
