namespace DortaLor
{
    public abstract unsafe partial class MGameObjectTemplate
    {
        /// <summary>
        /// Writes the values the object keeps outside its engine template into the template,
        /// before the engine writes or copies it; the base template keeps all of its values there.
        /// </summary>
        public virtual void StoreValues()
        {
        }
    }
}
