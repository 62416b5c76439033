using System.Runtime.InteropServices;
using BelraLor;

namespace AlnoTix
{
    /// <summary>
    /// Casts a ray into the scene; types is an integer filter on what may be hit, and
    /// bIgnoreDetached leaves out objects taken out of the scene.
    /// </summary>
    public interface IRayCaster
    {
        PickResult Pick( Ray ray, [MarshalAs( UnmanagedType.U1 )]bool bPickVisual, int types, [MarshalAs( UnmanagedType.U1 )]bool bIgnoreDetached = false );
    }
}
