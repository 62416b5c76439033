// Stand-in for the engine's object visitor (ls::ObjectVisitor), the serializer that walks a
// file; it keeps the name of the file it serializes.
namespace ls
{
    public unsafe struct ObjectVisitor
    {
        public String m_FileName;

        public static String* GetFileName(ObjectVisitor* visitor)
        {
            return &visitor->m_FileName;
        }
    }
}
