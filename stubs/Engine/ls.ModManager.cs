// Stand-in for the engine's module manager (ls::ModManager) and its module map
// (ls::ModuleManager): opaque structs used through pointers; ls.Globals keeps their modules.
namespace ls
{
    public struct ModManager
    {
        private int m_Id;
    }

    /// <summary>
    /// The module map as the editor reads it: the entries' base address at offset 4 and their
    /// count at offset 12 (32-bit layout).
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit, Size = 16)]
    public struct ModuleManager
    {
        [System.Runtime.InteropServices.FieldOffset(4)]
        public int mEntries;
        [System.Runtime.InteropServices.FieldOffset(12)]
        public int mCount;
    }
}
