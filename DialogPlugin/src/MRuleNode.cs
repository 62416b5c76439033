/*
 * Represents a node in a rule tree that carries a leaf-combiner value, starting at LEAF_INVALID,
 * and a list of child nodes created on the first AddKid. Clone builds a deep copy by calling each
 * child's own Clone. Equals compares two trees structurally, recursing through the children in
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlreRio
{
    public class MRuleNode : IDisposable
    {
        /// <summary>
        /// Stays null until the first AddKid, so callers reading Kids must handle null.
        /// </summary>
        protected List<MRuleNode> m_Kids;
        protected ERuleLeafCombiner m_LeafCombiner;

        public MRuleNode()
        {
            m_Kids = null;
            m_LeafCombiner = ERuleLeafCombiner.LEAF_INVALID;
        }

        public virtual MRuleNode Clone()
        {
            // Builds a plain MRuleNode, so a derived type that does not override Clone yields a
            // base-typed root, while each child still goes through its own Clone override.
            MRuleNode ret = new MRuleNode();
            ret.m_LeafCombiner = m_LeafCombiner;
            if (m_Kids != null)
                foreach (MRuleNode n in m_Kids)
                    ret.AddKid(n.Clone());

            return ret;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            MRuleNode otherAsNode = obj as MRuleNode;
            if (otherAsNode == null) return false;
            // SequenceEqual calls Equals on each child pair, so the comparison recurses down the
            // tree in order; a null list matches only another null list.
            return ((IsLeaf.Equals(otherAsNode.IsLeaf)) && (m_LeafCombiner.Equals(otherAsNode.m_LeafCombiner))
                && ((m_Kids == null && otherAsNode.m_Kids == null) || (m_Kids != null && otherAsNode.m_Kids != null && m_Kids.SequenceEqual(otherAsNode.m_Kids))));
        }

        public virtual Boolean IsLeaf
        {
            get { return false; }
        }

        public ERuleLeafCombiner LeafCombiner
        {
            get { return m_LeafCombiner; }
            set { m_LeafCombiner = value; }
        }

        public List<MRuleNode> Kids { get { return m_Kids; } }


        public virtual void AddKid(MRuleNode node)
        {
            if (m_Kids == null) m_Kids = new List<MRuleNode>();
            m_Kids.Add(node);
        }
        #region IDisposable Members

        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                // Explicit call
                // Free managed resources
                if (m_Kids != null && m_Kids is IDisposable)
                    ((IDisposable)m_Kids).Dispose();
            }
            else
            {
                // Implicit call
            }
        }

        /// <summary> 
        /// disposes object encapsulated managed and somtimes native resources.
        /// </summary>        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
