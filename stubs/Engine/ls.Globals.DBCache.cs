// Stand-in for the engine's database cache (the game database the cache builder tool writes):
// it keeps whether the cache is loaded.
namespace ls
{
    public static unsafe partial class Globals
    {
        private static bool s_DBCacheLoaded = true;

        public static bool DBCache_IsLoaded()
        {
            return s_DBCacheLoaded;
        }

        public static void DBCache_Unload()
        {
            s_DBCacheLoaded = false;
        }

        public static void DBCache_Load()
        {
            s_DBCacheLoaded = true;
        }
    }
}
