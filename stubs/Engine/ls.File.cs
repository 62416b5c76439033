// Stand-in for the engine's file serializer (ls::File): a file is reached through its object
// visitor, which holds the file name. Nothing is read from or written to disk here.
namespace ls
{
    public unsafe struct File
    {
        public static void StaticConstructor()
        {
        }

        public static ObjectVisitor* GetFile(ObjectVisitor* serializer)
        {
            return serializer;
        }

        /// <summary>
        /// Releases the serializer; the stand-in owns no native memory, so nothing is freed.
        /// </summary>
        public static void* dtor(ObjectVisitor* serializer, uint flags)
        {
            return serializer;
        }
    }
}
