// Stand-in for the engine's file node attributes (ls::FileNode, ls::FileNodeAttr): an attribute
// keeps its name, type and source line; the static calls read and write them.
namespace ls
{
    public unsafe struct FileNodeAttr
    {
        public void* m_Name;
        public int m_Type;
        public int m_LineNumber;
    }

    public unsafe struct FileNode
    {
        public static void* GetAttrName(FileNodeAttr* attr)
        {
            return attr->m_Name;
        }

        public static int GetAttrType(FileNodeAttr* attr)
        {
            return attr->m_Type;
        }

        public static int GetLineNumber(FileNodeAttr* attr)
        {
            return attr->m_LineNumber;
        }

        public static void SetLineNumber(FileNodeAttr* attr, int lineNumber)
        {
            attr->m_LineNumber = lineNumber;
        }
    }
}
