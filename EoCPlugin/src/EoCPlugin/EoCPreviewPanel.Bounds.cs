using System.Runtime.InteropServices;
using AlnoTix;

namespace EoCPlugin
{
    public partial class EoCPreviewPanel
    {
        /// <summary>
        /// Draws the AI bound of the selected template (box or cylinder, by its type) in the
        /// preview; the bound drawn before is removed.
        /// </summary>
        private unsafe void GenerateAIBoundVisual()
        {
            DestroyAIBoundVisual();
            SelectionSet selection = SelectionManager.Instance.CurrentSelection;
            MEoCGameObjectTemplate template = selection != null && selection.Count > 0 ? selection[0] as MEoCGameObjectTemplate : null;
            if (template == null)
                return;
            ls.Shape* shape = (ls.Shape*)Marshal.AllocHGlobal(sizeof(ls.Shape));
            *shape = default(ls.Shape);
            shape->mShapeType = template.Bounds.Type;
            shape->mVisible = true;
            m_AIBoundsShape = shape;
        }
    }
}
