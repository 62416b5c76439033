/*
 * Holds one leaf of a tag rule: a speaker index, how its tags combine, and the tags themselves. It
 * supports a deep copy and value equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlreRio
{
    /// <summary>How the tags of a rule leaf combine.</summary>
    public enum ERuleLeafTagCombiner
    {
        /// <summary>
        /// The default until a combiner is set.
        /// </summary>
        TAG_INVALID,
        TAG_ALL,
        TAG_ANY,
        TAG_NONE,
    }

    /// <summary>
    /// A leaf of a tag rule: the speaker (index in the dialog's speaker list) must have all, any
    /// or none of the leaf's tags.
    /// </summary>
    public class MRuleLeaf : MRuleNode
    {
        private int m_Speaker;
        private ERuleLeafTagCombiner m_TagCombiner;
        private readonly List<MTag> m_Tags;

        public MRuleLeaf()
        {
            // -1 marks a leaf with no speaker set.
            m_Speaker = -1;
            m_TagCombiner = ERuleLeafTagCombiner.TAG_INVALID;
            m_Tags = new List<MTag>();
        }

        public override bool IsLeaf
        {
            get { return true; }
        }

        public int Speaker
        {
            get { return m_Speaker; }
            set { m_Speaker = value; }
        }

        public ERuleLeafTagCombiner TagCombiner
        {
            get { return m_TagCombiner; }
            set { m_TagCombiner = value; }
        }

        /// <summary>
        /// Returns the live list, so callers can change the leaf's tags directly.
        /// </summary>
        public List<MTag> Tags
        {
            get { return m_Tags; }
        }

        /// <summary>
        /// Each tag takes the speaker the leaf has now; setting Speaker later does not update tags
        /// already added.
        /// </summary>
        public void AddTag(string tag)
        {
            MTag entry = new MTag();
            entry.Speaker = m_Speaker;
            entry.Tag = tag;
            m_Tags.Add(entry);
        }

        /// <summary>
        /// Tags are copied one by one, so editing the clone's list leaves the original unchanged;
        /// the base's m_LeafCombiner is copied as well.
        /// </summary>
        public override MRuleNode Clone()
        {
            MRuleLeaf ret = new MRuleLeaf();
            ret.m_LeafCombiner = m_LeafCombiner;
            ret.m_Speaker = m_Speaker;
            ret.m_TagCombiner = m_TagCombiner;
            foreach (MTag tag in m_Tags)
            {
                MTag copy = new MTag();
                copy.Speaker = tag.Speaker;
                copy.Tag = tag.Tag;
                ret.m_Tags.Add(copy);
            }
            return ret;
        }

        public override bool Equals(object obj)
        {
            MRuleLeaf other = obj as MRuleLeaf;
            // The tags must match in the same order, not just as a set.
            return other != null && base.Equals(obj) && m_Speaker == other.m_Speaker
                && m_TagCombiner == other.m_TagCombiner && m_Tags.SequenceEqual(other.m_Tags);
        }

        public override int GetHashCode()
        {
            // Leaves out the tags and the base state. This stays consistent with Equals, but
            // leaves with the same speaker and combiner share a hash; for example, speaker 2 with
            // TAG_ANY (2) gives 2 ^ 2 = 0.
            return m_Speaker ^ (int)m_TagCombiner;
        }
    }
}
