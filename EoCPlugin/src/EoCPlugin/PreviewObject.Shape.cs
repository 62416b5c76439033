using System.Runtime.InteropServices;

namespace EoCPlugin
{
    public partial class PreviewObject
    {
        /// <summary>
        /// Draws the AI bound as the shape of its type (1: box, 2: cylinder) in the preview scene;
        /// the shape drawn before is removed.
        /// </summary>
        private unsafe void UpdateShapeType()
        {
            RemoveShape();
            if (m_Data == null || !m_ShapeVisible)
                return;
            ls.Shape* shape = (ls.Shape*)Marshal.AllocHGlobal(sizeof(ls.Shape));
            *shape = default(ls.Shape);
            shape->mShapeType = m_Data.Type;
            shape->mVisible = true;
            shape->Renderer.mScene = m_Scene;
            m_Shape = shape;
        }
    }
}
