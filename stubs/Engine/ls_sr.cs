// Stand-in for the engine's accessor functions (namespace ls_sr::ls) that read the fields of a
// resource: its name, package and source file, kept by ls.Globals.
namespace ls_sr.ls
{
    public static unsafe class ResourceManaged
    {
        public static bool getBActive(global::ls.Resource* resource)
        {
            return global::ls.Globals.Record(resource).Active;
        }

        /// <summary>
        /// The key of the source file; the resource stands for it.
        /// </summary>
        public static global::ls.Resource* getManager(global::ls.Resource* resource)
        {
            return resource;
        }

        public static global::ls.Resource* getUKey(global::ls.Resource* resource)
        {
            return resource;
        }

        public static global::ls.Resource* getFileKey(global::ls.Resource* resource)
        {
            return resource;
        }

        public static global::ls.Resource* getPackage(global::ls.Resource* resource)
        {
            return resource;
        }

        public static char* getPackageName(global::ls.Resource* package)
        {
            return global::ls.Globals.Record(package).Package;
        }

        public static char* getUKeyname(global::ls.Resource* resource)
        {
            return global::ls.Globals.Record(resource).Name;
        }
    }

    public static unsafe class sdk_manager_ResourceUKeyManaged
    {
        public static char* getSource(global::ls.Resource* key)
        {
            return global::ls.Globals.Record(key).Source;
        }

        public static char* getUKeyname(global::ls.Resource* key)
        {
            return global::ls.Globals.Record(key).Name;
        }
    }
}
