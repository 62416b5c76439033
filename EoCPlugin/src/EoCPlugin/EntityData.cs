/*
 * Holds an entity name, its alignment name and the module it belongs to, and none of these change
 * after construction. Equality and the hash use only the entity name, ignoring case. As a result,
 * hashed collections treat entities with the same name as one, whatever their alignment or module.
 */
using System;

namespace EoCPlugin
{
    public class EntityData
    {
        private readonly string m_AlignmentName;
        private readonly string m_EntityName;
        /// <summary>
        /// The hash is computed once in the constructor, since the name it depends on never
        /// changes.
        /// </summary>
        private readonly int m_Hash;
        private readonly Guid m_ModuleId;

        public EntityData(string alignmentName, string entityName, Guid moduleId)
        {
            m_AlignmentName = alignmentName;
            m_EntityName = entityName;
            m_ModuleId = moduleId;
            // Equals compares names without case, so the hash must ignore case too.
            m_Hash = (entityName ?? string.Empty).ToUpperInvariant().GetHashCode();
        }

        public string AlignmentName
        {
            get { return m_AlignmentName; }
        }

        public string EntityName
        {
            get { return m_EntityName; }
        }

        public Guid ModuleId
        {
            get { return m_ModuleId; }
        }

        public override int GetHashCode()
        {
            return m_Hash;
        }

        public override bool Equals(object obj)
        {
            // For example, "Orc" under one alignment equals "ORC" under another. The exact type
            // check means an instance of a subclass never equals an instance of the base class.
            return obj != null
                   && GetType() == obj.GetType()
                   && 0 == string.Compare(m_EntityName, ((EntityData)obj).m_EntityName, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
