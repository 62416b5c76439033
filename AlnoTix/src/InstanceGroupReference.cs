namespace AlnoTix
{
    /// <summary>
    /// Reference to an instance group. In this case the instance group is referenced by its folder name.
    /// </summary>
    public class InstanceGroupReference : IReference
    {
        /// <summary>
        /// Constructs an instance group reference with given <paramref name="folder">folder</paramref>.
        /// </summary>
        /// <param name="folder">The folder of the instance group that this reference is about.</param>
        public InstanceGroupReference(string folder)
        {
            m_Folder = folder;
        }

        #region IReference members

        /// <summary>
        /// The type of this reference, which is <see cref="EReferenceType_InstanceGroup"/> in this case.
        /// </summary>
        public virtual EReferenceType ReferenceType { get { return EReferenceType.EReferenceType_InstanceGroup; } }

        /// <summary>
        /// The target object of this reference.
        /// </summary>
        public virtual object ReferenceObject { get { return m_Folder; } }

        /// <summary>
        /// The target instance group folder of this reference.
        /// </summary>
        public string ReferenceFolder { get { return m_Folder; } }

        /// <summary>
        /// Checks whether two instance group references target the same instance group.
        /// </summary>
        /// <param name="other">The other reference to check.</param>
        /// <returns>Whether the two references are equal or not.</returns>
        public virtual bool Equals(IReference other)
        {
            // Equal folder strings mean the same instance group; the string comparison is ordinal
            // and case sensitive.
            if (other.ReferenceType == ReferenceType)
            {
                InstanceGroupReference sourceReference = other as InstanceGroupReference;
                // The folder name is the only data kept, so two references with the same folder
                // count as the same group.
                return sourceReference.m_Folder == m_Folder;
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
            // Only the folder is shown in the report; finding the single instances inside that
            // group is left to the reader.
            return string.Format("The {0} {1} is referenced by instance group in folder {2}",
                                 dependant.TypeId.ToString(),
                                 dependant.Name,
                                 m_Folder);
        }
        #endregion

        #region Members
        private string m_Folder;
        #endregion
    }
}
