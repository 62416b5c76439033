using System.Runtime.InteropServices;

// Stand-in for the engine's template list manager (ls::TemplateListManager): the list the editor's
// helper shapes are made in and given back to.
namespace ls
{
    public unsafe class TemplateListManager
    {
        public static readonly TemplateListManager Instance = new TemplateListManager();

        private ShapeList* m_ShapeList;

        public ShapeList* ShapeList
        {
            get
            {
                if (m_ShapeList == null)
                    m_ShapeList = (ShapeList*)Marshal.AllocHGlobal(sizeof(ShapeList));
                return m_ShapeList;
            }
        }
    }

    public struct ShapeList
    {
        public int mCount;
    }
}
