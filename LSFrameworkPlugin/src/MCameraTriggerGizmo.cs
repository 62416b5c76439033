/*
 * A camera-trigger entity gizmo with no state of its own: it fixes the visual ID and display name
 * passed to MEntityGizmo and leaves disposal to the base class.
 */
namespace DortaLor
{
    public class MCameraTriggerGizmo : MEntityGizmo
    {
        public MCameraTriggerGizmo(AlnoTix.Entity entity) : base(entity, "4877d13a-9cfb-4084-bd92-1ce7429d187f", "Camera Trigger Gizmo")
        {
            
        }

        protected override void Dispose(bool b)
        {
            if (b)
            {
                try
                {
                    
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
       
    }
}
