namespace AlnoTix
{
    /// <summary>
    /// Reference to entity
    /// </summary>
    public class SkillReference : TemplateReference
    {
        /// <summary>
        /// Constructs a new reference to the given entity
        /// </summary>
        /// <param name="entity">The referenced entity</param>
        /// <param name="moduleName">The module in which the reference was found</param>
        /// <param name="localityType">The locality type of the reference </param>
        /// <param name="skillName">The name of the referenced skill.</param>
        /// <param name="skillSet">The skill set in which this skill was used.</param>
        public SkillReference(Entity entity, string moduleName, ELocalityType localityType, string skillName, string skillSet)
            : base(entity, moduleName, localityType)
        {
            m_SkillName = skillName;
            m_SkillSet = skillSet;
        }

        /// <summary>
        /// Constructs a new reference to the given entity
        /// </summary>
        /// <param name="entity">The referenced entity</param>
        /// <param name="moduleName">The module in which the reference was found</param>
        /// <param name="localityType">The locality type of the reference </param>
        /// <param name="skillName">The name of the referenced skill.</param>
        public SkillReference(Entity entity, string moduleName, ELocalityType localityType, string skillName)
            : base(entity, moduleName, localityType)
        {
            m_SkillName = skillName;
            // An empty skill set selects the shorter report text without the skillset part.
            m_SkillSet = string.Empty;
        }

        #region Properties

        /// <summary>
        /// Getter for the referenced skill
        /// </summary>
        public string ReferencedSkill { get { return m_SkillName; } }
        
        #endregion

        #region IReference members
        /// <summary>
        /// Checks if this reference and the given <see cref="AlnoTix.IReference">other</see>
        /// reference point to the same object.
        /// </summary>
        /// <param name="other">The other reference to check for equality.</param>
        /// <returns>Whether the two references are equal or not.</returns>
        public override bool Equals(IReference other)
        {
            // The cast drops any other reference type, so a plain TemplateReference never equals a
            // SkillReference from this side.
            SkillReference skillReference = other as SkillReference;

            // Besides the same entity GUID, the skill name must match as well; the skill set is
            // ignored, so the same skill reached through two skill sets counts as one reference.
            if (skillReference != null && base.Equals(skillReference) && skillReference.m_SkillName == m_SkillName)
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
        public override string ToString(EditableObject dependant)
        {
            // Both texts name the skill as the used object in place of the dependant, so the
            // dependant argument is never read here.
            if (string.IsNullOrEmpty(m_SkillSet))
            {
                return string.Format("The {0} {1} is used by the {2} {3} {4} with name {5} <{6}> in level named {7} in module named {8}",
                                     "Skill",
                                     m_SkillName,
                                     ReferenceFinderUtility.LocalityEnumToString(LocalityType),
                                     ReferenceEntity.TypeId,
                                     ReferenceFinderUtility.ReferenceEnumToString(ReferenceType),
                                     ReferenceEntity.Name,
                                     ReferenceEntity.GUID,
                                     LevelName,
                                     ModuleName);
            }
            else
            {
                return string.Format("The {0} {1} is used by the {2} {3} {4} with name {5} <{6}> in skillset {7} in level named {8} in module named {9}",
                                     "Skill",
                                     m_SkillName,
                                     ReferenceFinderUtility.LocalityEnumToString(LocalityType),
                                     ReferenceEntity.TypeId,
                                     ReferenceFinderUtility.ReferenceEnumToString(ReferenceType),
                                     ReferenceEntity.Name,
                                     ReferenceEntity.GUID,
                                     m_SkillSet,
                                     LevelName,
                                     ModuleName);
            }
        }
        #endregion

        #region Members
        /// <summary>
        /// These three fields are never assigned here; the module, locality and entity come from
        /// the base class properties.
        /// </summary>
        private string m_ModuleName;
        private ELocalityType m_LocalityType;
        private Entity m_Entity;
        private string m_SkillName;
        private string m_SkillSet;
        #endregion
    }
}
