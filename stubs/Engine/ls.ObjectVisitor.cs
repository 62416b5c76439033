// Stand-in for the engine's object visitor (ls::ObjectVisitor), the serializer that walks a
// file; it keeps the name of the file it serializes and whether it reads or writes.
namespace ls
{
    public unsafe struct ObjectVisitor
    {
        public String m_FileName;
        public IOTYPE m_IOType;

        public static String* GetFileName(ObjectVisitor* visitor)
        {
            return &visitor->m_FileName;
        }

        /// <summary>
        /// Constructs a visitor in place; it starts out writing (loading a file makes it read).
        /// </summary>
        public static ObjectVisitor* Ctor(ObjectVisitor* visitor)
        {
            *visitor = default(ls.ObjectVisitor);
            visitor->m_IOType = IOTYPE.IOTYPE_WRITE;
            return visitor;
        }

        public static void Dtor(ObjectVisitor* visitor)
        {
        }

        public static void SetIOType(ObjectVisitor* visitor, IOTYPE type)
        {
            visitor->m_IOType = type;
        }

        public static bool IsReading(ObjectVisitor* visitor)
        {
            return visitor->m_IOType == IOTYPE.IOTYPE_READ;
        }
    }
}
