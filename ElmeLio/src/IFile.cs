namespace ElmeLio
{
    /// <summary>
    /// An engine file opened through its serializer.
    /// </summary>
    public interface IFile
    {
        string FileName { get; }
        bool IsDirty { get; set; }
    }
}
