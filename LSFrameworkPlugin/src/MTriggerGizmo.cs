/*
 * Defines an entity gizmo of trigger type that can carry a tint colour. SetColor stores one and
 * SetDefaultColor clears it to null, while disposal has nothing of its own and goes straight to
 * the base class.
 */
namespace DortaLor
{
    public class MTriggerGizmo : MEntityGizmo
    {
        public MTriggerGizmo(AlnoTix.Entity entity, string visualID) : base(entity, visualID, "Trigger Gizmo")
        {

        }

        public override EGizmoType GizmoType => EGizmoType.eGizmoType_Trigger;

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


        /// <summary>
        /// Starts as null, the default-colour state, until SetColor is called.
        /// </summary>
        private AlnoTix.Vector4 m_Color;

        /// <summary>
        /// The colour the trigger's visual is tinted with; null for the visual's own colour.
        /// </summary>
        public AlnoTix.Vector4 Color
        {
            get { return m_Color; }
        }

        public void SetColor(AlnoTix.Vector4 color)
        {
            m_Color = color;
        }

        public void SetDefaultColor()
        {
            m_Color = null;
        }
    }
}
