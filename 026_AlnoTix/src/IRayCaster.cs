using System.Runtime.InteropServices;

namespace AlnoTix
{
    /// <summary>
    /// Casts a ray into the scene; types is an integer filter on what may be hit.
    /// </summary>
    public interface IRayCaster
    {
        PickResult Pick( Ray ray, [MarshalAs( UnmanagedType.U1 )]bool bPickVisual, int types );
    }
}
