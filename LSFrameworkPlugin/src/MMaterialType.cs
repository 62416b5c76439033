namespace DortaLor
{
    /// <summary>
    /// The surface type of a material (the engine's material type, as the material editor stores it).
    /// </summary>
    public enum MMaterialType
    {
        MTYPE_Concrete,
    }
}
