namespace DortaLor
{
    /// <summary>
    /// Opens the animations dialog on the visual of the resource id.
    /// </summary>
    public delegate void AnimationsDialogLoad(System.Guid guid, AnimationsDialog animationDialog, System.Windows.Forms.IWin32Window owner);
}
