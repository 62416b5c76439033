namespace AlnoTix
{
    /// <summary>
    /// Reference to a form
    /// </summary>
    public class FormReference : IReference
    {
        /// <summary>
        /// Constructs a form reference.
        /// </summary>
        /// <param name="form">The form that is referenced.</param>
        public FormReference(System.Windows.Forms.Form form)
        {
            m_Form = form;
        }

        #region IReference members

        /// <summary>
        /// The type of this reference, which is <see cref="EReferenceType_Form"/> in this case.
        /// </summary>
        public virtual EReferenceType ReferenceType { get { return EReferenceType.EReferenceType_Form; } }

        /// <summary>
        /// The form that contains the reference.
        /// </summary>
        public virtual object ReferenceObject { get { return m_Form; } }

        /// <summary>
        /// The form that contains the reference.
        /// </summary>
        public System.Windows.Forms.Form ReferencingForm { get { return m_Form; } }

        /// <summary>
        /// Checks whether two form references target the same form.
        /// </summary>
        /// <param name="other">The other reference to check.</param>
        /// <returns>Whether the two references are equal or not.</returns>
        public virtual bool Equals(IReference other)
        {
            // A null other simply gives false here, with no exception.
            FormReference source = other as FormReference;

            // Forms are compared by object identity, so two different forms with the same Name are
            // not equal.
            if (source != null && source.m_Form == m_Form)
            {
                return true;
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
            // The form's Name property is printed, not its caption.
            return string.Format("The {0} {1} is referenced by form {2}",
                                 dependant.TypeId.ToString(),
                                 dependant.Name,
                                 m_Form.Name);
        }
        #endregion

        #region Members
        private System.Windows.Forms.Form m_Form;
        #endregion
    }
}
