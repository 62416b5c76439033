namespace AlnoTix
{
    /// <summary>
    /// Refernce to effects
    /// </summary>
    public class EffectReference : IReference
    {
        /// <summary>
        /// Constructs an effect reference to the effect with the given <paramref name="effectName">name</paramref>.
        /// </summary>
        /// <param name="effectName">The name of the effect that this reference is going to.</param>
        public EffectReference(string effectName)
        {
            m_EffectName = effectName;
        }

        #region IReference members

        /// <summary>
        /// The type of this reference, which is <see cref="EReferenceType_Effect"/> in this case.
        /// </summary>
        public virtual EReferenceType ReferenceType { get { return EReferenceType.EReferenceType_Effect; } }

        /// <summary>
        /// Since there is no <see cref="TypeObject"/> for effects, this will always return <code>null</code>.
        /// </summary>
        public virtual object ReferenceObject { get { return null; } }

        /// <summary>
        /// Get the referenced effect
        /// </summary>
        public string EffectName { get { return m_EffectName; } }

        /// <summary>
        /// Checks whether two effect references target the same effect.
        /// </summary>
        /// <param name="other">The other reference to check.</param>
        /// <returns>Whether the two references are equal or not.</returns>
        public virtual bool Equals(IReference other)
        {
            // The exact runtime type is compared, so a class derived from EffectReference never
            // equals one.
            if (other.GetType() == typeof(EffectReference))
            {
                EffectReference effectReference = other as EffectReference;
                // Effects are matched only by name, with an ordinal, case sensitive string
                // comparison.
                return effectReference.m_EffectName == m_EffectName;
            }

            return false;
        }

        /// <summary>
        /// Outputs information about this reference.
        /// </summary>
        /// <param name="dependant">The dependant for which the reference was found.</param>
        /// <returns>Text with information about the reference.</returns>
        public virtual string ToString(EditableObject dependant)
        {
            string message = m_EffectName;

            // The text ends with a trailing space after the effect name.
            return string.Format("The {0} {1} is referenced in the effect {2} ",
                                 dependant.TypeId.ToString(),
                                 dependant.Name,
                                 message);
        }
        #endregion

        #region Members
        private string m_EffectName;
        #endregion
    }
}
