namespace BelraLor
{
    /// <summary>
    /// An object whose values are read and written by name.
    /// </summary>
    public interface IChangeableObject
    {
        object GetValue(string name);
        void SetValue(string name, object value);
    }
}
