namespace ElmeLio
{
    /// <summary>
    /// An attribute of an engine file node.
    /// </summary>
    public interface IAttribute
    {
        bool IsType(int value);
        int GetLineNumber();
        void SetLineNumber(int lineNumber);
    }
}
