namespace DortaLor
{
    public class MTriggerGizmo : MEntityGizmo
    {
        /// <summary>
        /// The caller supplies the visual ID. The finally in Dispose makes base disposal run even
        /// if local cleanup throws.
        /// </summary>
        public MTriggerGizmo(AlnoTix.Entity entity, string visualID) : base(entity, visualID, "Trigger Gizmo")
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
