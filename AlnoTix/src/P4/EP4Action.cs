namespace AlnoTix.P4
{
    public enum EP4Action
    {
        /// <summary>
        /// Per-file pending source control actions; Error is not a real action and marks a failed
        /// query.
        /// </summary>
        Add,        // new file added to source control
        Edit,       // editing an existing file
        Delete,     // deleting an existing file
        Branch,     // target of a branch or copy
        Move_Add,   // target of a move command
        Move_Delete,// source of a move command
        Integrate,  // cumulative integration of non-contiguous changelists
        Import,     // first sync of a shared branch
        Purge,      // the revision history of this file has been purged
        /// <summary>
        /// Archive is marked Win32-only, so other platforms are not expected to report it.
        /// </summary>
        Archive,     // file has been archived ( Win32 flag only )
        Error
    };
}
