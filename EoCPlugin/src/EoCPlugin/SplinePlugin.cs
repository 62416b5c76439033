using System.Runtime.InteropServices;

namespace EoCPlugin
{
    /// <summary>
    /// The framework's spline editing with the game's spline tool.
    /// </summary>
    public class SplinePlugin : DortaLor.SplinePlugin
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Init()
        {
            m_SplineTool = MEoCSplineTool.EocInstance;
            return true;
        }
    }
}
