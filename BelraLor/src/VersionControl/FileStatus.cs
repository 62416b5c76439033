namespace BelraLor
{
    /// <summary>
    /// Version-control state of a file in the workspace, as <see cref="FileInfo.Status"/> works it
    /// out.
    /// </summary>
    public enum FileStatus
    {
        Unknown,
        InSync,
        Open,
        OutSync
    }

    /// <summary>
    /// Pending action on a file in a changelist.
    /// </summary>
    public enum FileAction
    {
        None,
        Add,
        Edit,
        Delete,
        Move,
        MoveAdd,
        MoveDelete,
        Branch,
        Integrate
    }

    /// <summary>
    /// Kind of item handed to version control when it is added or moved.
    /// </summary>
    public enum FileType
    {
        File,
        Directory,
        Text,
        Regular,
        Binary
    }
}
