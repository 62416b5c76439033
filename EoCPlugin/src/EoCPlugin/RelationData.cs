/*
 * Holds one immutable relation score between two named entities within a module. Equality and
 * hashing use both names and the module id, but not the score. Sorting uses only the names,
 * compared without case. As a result, two instances can sort as equal while Equals returns false.
 */
using System;

namespace EoCPlugin
{
    public partial class RelationData : IComparable
    {
        private readonly string m_FirstEntityName;
        public string FirstEntityName => m_FirstEntityName;

        private readonly string m_SecondEntityName;
        public string SecondEntityName => m_SecondEntityName;

        private readonly int m_Relation;
        public int Relation => m_Relation;

        private readonly Guid m_ModuleId;
        public Guid ModuleId => m_ModuleId;

        private readonly int m_hash;

        public RelationData(string firstEntityName, string secondEntityName, int relation, Guid moduleId)
        {
            m_FirstEntityName = firstEntityName;
            m_SecondEntityName = secondEntityName;
            m_Relation = relation;
            m_ModuleId = moduleId;
            // The hash is computed once from both names and the module id, with null names treated
            // as empty, matching the fields Equals compares.
            m_hash = ((firstEntityName ?? string.Empty) + "|" + (secondEntityName ?? string.Empty) + "|" + moduleId).GetHashCode();
        }

        public int CompareTo(object obj)
        {
            RelationData other = obj as RelationData;
            // Any argument that is not a RelationData, null included, sorts before this instance.
            if (other == null)
            {
                return 1;
            }
            // Orders by first name, then by second name, in the current culture; the module id and
            // Relation take no part in the order.
            int result = string.Compare(m_FirstEntityName, other.m_FirstEntityName, StringComparison.CurrentCultureIgnoreCase);
            return result != 0 ? result : string.Compare(m_SecondEntityName, other.m_SecondEntityName, StringComparison.CurrentCultureIgnoreCase);
        }

        public override int GetHashCode()
        {
            return m_hash;
        }

        public override bool Equals(object obj)
        {
            // Requires an exact type match, so an instance of a derived type never equals a
            // base-type instance.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            return m_FirstEntityName == ((RelationData)obj).m_FirstEntityName
                   && m_SecondEntityName == ((RelationData)obj).m_SecondEntityName
                   && m_ModuleId == ((RelationData)obj).m_ModuleId;
        }
    }

}
