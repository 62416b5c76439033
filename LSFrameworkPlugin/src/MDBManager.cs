namespace DortaLor
{
    /// <summary>
    /// The engine's database cache: unloaded while the cache builder rewrites it, loaded again
    /// after.
    /// </summary>
    public static class MDBManager
    {
        public static bool IsDBCacheLoaded
        {
            get { return ls.Globals.DBCache_IsLoaded(); }
        }

        public static void UnloadDBCache()
        {
            ls.Globals.DBCache_Unload();
        }

        public static void LoadDBDCache()
        {
            ls.Globals.DBCache_Load();
        }
    }
}
