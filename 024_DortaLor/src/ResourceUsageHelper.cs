using BelraLor;
using AlnoTix;

namespace DortaLor
{
    public class ResourceUsageHelper
    {
        unsafe static void SelectVisual(FixedString* id)
        {
            // The id must hold a guid string; the Guid constructor throws on any other format.
            System.Guid guid = new System.Guid(new string(id->Value));

            Entity entity = EntityRegistry.Instance.GetObject(guid);
            // The entity is not null-checked, so an unregistered guid makes this throw.
            entity.Focus();
            SelectionManager.Instance.Select(null, entity, true);
        }
    }
}
