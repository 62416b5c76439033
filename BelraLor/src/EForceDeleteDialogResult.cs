namespace BelraLor
{
    /// <summary>
    /// Answer of the <see cref="ForceDeleteDialog"/>.
    /// </summary>
    public enum EForceDeleteDialogResult
    {
        EForceDeleteDialogResult_Cancel,
        EForceDeleteDialogResult_DeleteAll
    }
}
