/*
 * A particle-effect entity gizmo with no state of its own, built from a caller-supplied visual ID
 * under the name Particle Gizmo; disposal goes straight to the base class.
 */
using AlnoTix;

namespace DortaLor
{
    public class ParticleGizmo : MEntityGizmo
    {
        public ParticleGizmo(Entity entity, string visualID) : base(entity, visualID, "Particle Gizmo")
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
