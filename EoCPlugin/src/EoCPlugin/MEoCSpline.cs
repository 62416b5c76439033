using AlnoTix;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// A spline placed in a level of the game (the world outliner lists them under splines).
    /// Everything it does comes from DortaLor's MSpline; the game adds no data of its own.
    /// </summary>
    public unsafe class MEoCSpline : MSpline
    {
        public MEoCSpline(EntityController controller, ls.GameObjectTemplate* goTemplate)
            : base(controller, goTemplate)
        {
        }
    }
}
