namespace DortaLor
{
    /// <summary>
    /// An attribute of an effect module.
    /// </summary>
    public class ModuleAttribute
    {
    }
}
