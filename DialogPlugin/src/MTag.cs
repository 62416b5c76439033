/*
 * Holds a speaker number and a tag string as a value pair that is compared and hashed on both
 * fields, so instances can serve as dictionary or set keys; it also carries an empty, overridable
 * dispose pattern.
 */
using System;


using DortaLor;

namespace AlreRio
{
	public class MTag : IEquatable<MTag>, IDisposable
	{
        /// <summary>
        /// Defaults of -1 and an empty tag mean two freshly constructed instances compare equal.
        /// </summary>
        private int m_Speaker = -1;
        private string m_Tag = "";

        public MTag()
        {

        }

        public virtual int Speaker
        {
            get { return m_Speaker; }
            set { m_Speaker = value; }
        }

        public virtual string Tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        public virtual bool Equals(MTag other)
        {
            if (other == null)
                return false;
            // String.Equals(string) is ordinal, so tags differing only in letter case are unequal.
            if (other.m_Tag.Equals(m_Tag) && other.m_Speaker == m_Speaker)
                return true;
            return false;
        }

        public override bool Equals(Object obj)
        {
            if (obj == null)
                return false;
            if (!(obj is MTag))
                return false;
            if (((MTag)obj).m_Tag.Equals(m_Tag) && ((MTag)obj).m_Speaker == m_Speaker)
                return true;
            return false;
        }
        public override int GetHashCode()
        {
            int HashTag = this.m_Tag.GetHashCode();
            int HashSpeaker = this.m_Speaker;
            // An int's hash is its own value, so the speaker's bits are XORed straight into the
            // tag hash; equal pairs therefore always hash alike.
            return HashSpeaker.GetHashCode() ^ HashTag;
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Subclasses put their cleanup in an override of Dispose(bool); this entry point calls it
        /// with true and then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
	}
}
