namespace AlnoTix
{
    /// <summary>
    /// Reference to entity
    /// </summary>
    public class TemplateReference : IReference
    {
        /// <summary>
        /// Constructs a new reference to the given entity
        /// </summary>
        /// <param name="entity">The referenced entity</param>
        /// <param name="moduleName">The module in which the reference was found</param>
        /// <param name="localityType">The locality type of the reference </param>
        public TemplateReference(Entity entity, string moduleName, ELocalityType localityType)
        {
            // The module name and locality are kept only for the report text; they take no part in
            // Equals.
            m_ModuleName = moduleName;
            m_LocalityType = localityType;
            m_Entity = entity;
        }
        #region IReference members

        /// <summary>
        /// The type of this reference, which is <see cref="AlnoTix.EReferenceType.EReferenceType_Template"/>
        /// in this case.
        /// </summary>
        public virtual EReferenceType ReferenceType { get { return EReferenceType.EReferenceType_Template; } }

        /// <summary>
        /// The entity of this reference
        /// </summary>
        public virtual object ReferenceObject { get { return m_Entity; } }

        /// <summary>
        /// The locality of this entity.
        /// </summary>
        public ELocalityType LocalityType { get { return m_LocalityType; } }

        /// <summary>
        /// The name of the level in which the entity is referenced.
        /// </summary>
        public string LevelName { get { return m_Entity.LevelName; } }

        /// <summary>
        /// The name of the module in which the reference is contained.
        /// </summary>
        public string ModuleName { get { return m_ModuleName; } }

        /// <summary>
        /// The entity of this reference.
        /// </summary>
        public Entity ReferenceEntity { get { return m_Entity; } }

        /// <summary>
        /// Checks if this reference and the given <see cref="AlnoTix.IReference">other</see>
        /// reference point to the same object.
        /// </summary>
        /// <param name="other">The other reference to check for equality.</param>
        /// <returns>Whether the two references are equal or not.</returns>
        public virtual bool Equals(IReference other)
        {
            // Equality is decided by the GUID of the referenced entity, so two references found in
            // different modules or localities still count as the same reference.
            if (other.ReferenceType == ReferenceType)
            {
                // The matching ReferenceType lets this cast be taken as a TemplateReference; a
                // SkillReference also reports the template type and so passes here too.
                TemplateReference templateReference = other as TemplateReference;
                return m_Entity.GUID == templateReference.m_Entity.GUID;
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
            // Placeholders {4} and {5} are easy to mix up: {4} is the reference type text and {5}
            // is the entity name, with the GUID in angle brackets after it.
            return string.Format("The {0} {1} is used by the {2} {3} {4} with name {5} <{6}> in level named {7} in module named {8}",
                                 dependant.TypeId.ToString(),
                                 dependant.Name,
                                 ReferenceFinderUtility.LocalityEnumToString(m_LocalityType),
                                 m_Entity.TypeId,
                                 ReferenceFinderUtility.ReferenceEnumToString(ReferenceType),
                                 m_Entity.Name,
                                 m_Entity.GUID,
                                 m_Entity.LevelName,
                                 m_ModuleName);
        }
        #endregion

        #region Members
        /// <summary>
        /// A SkillReference reads these through the public properties, because the fields are
        /// private to this class.
        /// </summary>
        private string m_ModuleName;
        private ELocalityType m_LocalityType;
        private Entity m_Entity;
        #endregion
    }
}
