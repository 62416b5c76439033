/*
 * Holds an ordered list of speaker animations and turns it to and from text, one speaker;animation
 * line per entry. ToString writes the lines that Parse reads. Equals compares entries by position.
 * Clone gives a separate list, so adding to or removing from the copy leaves the source as it was.
 * The list object is never replaced; its setter refills it.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms.Design;
using System.Xml.Serialization;
using AlreRio;
using AlnoTix;

namespace EoCPlugin
{
    public class MDialogNodeAnimationCollection
    {
        #region Public Variables
        public List<MDialogNodeAnimation> Animations
        {
            get { return m_Animations; }
            // Copies the entries of value into the existing list rather than keeping the caller's
            // reference. A null value makes AddRange throw after the list has already been
            // cleared.
            set
            {
                m_Animations.Clear();

                m_Animations.AddRange(value);
            }
        }
        #endregion
        #region Private Variables
        private readonly List<MDialogNodeAnimation> m_Animations = new List<MDialogNodeAnimation>();
        #endregion

        #region Methods
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj.GetType().Equals(typeof(MDialogNodeAnimationCollection)))
            {
                MDialogNodeAnimationCollection other = (MDialogNodeAnimationCollection)obj;

                // A count mismatch fails at once. Otherwise entries are compared pair by pair, so
                // the same entries in a different order are unequal.
                if (other.m_Animations.Count != m_Animations.Count)
                {
                    return false;
                }

                int numOfAnimations = m_Animations.Count;
                for (int i = 0; i < numOfAnimations; ++i)
                {
                    MDialogNodeAnimation otherCtx = other.m_Animations[i];
                    MDialogNodeAnimation ctx = m_Animations[i];

                    if (!ctx.Equals(otherCtx))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        public MDialogNodeAnimationCollection Clone()
        {
            MDialogNodeAnimationCollection clone = new MDialogNodeAnimationCollection();

            // The setter copies this list once more, and entries are structs, so later edits to
            // either collection's list do not show in the other.
            clone.Animations = new List<MDialogNodeAnimation>(m_Animations);

            return clone;
        }

        /// <summary>
        /// Every entry ends with a line break: two entries give "0;Wave", a break, "1;Nod" and a
        /// break. An empty collection gives an empty string.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("");

            foreach (MDialogNodeAnimation animation in m_Animations)
            {
                sb.AppendLine(animation.ToString());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Reads until ReadLine returns null. Any line the entry parser returns null for is skipped
        /// rather than failing the whole parse. A null description throws from the StringReader
        /// constructor.
        /// </summary>
        public static MDialogNodeAnimationCollection Parse(string description)
        {
            MDialogNodeAnimationCollection animations = new MDialogNodeAnimationCollection();

            StringReader strReader = new StringReader(description);

            string line = strReader.ReadLine();

            while (line != null)
            {
                MDialogNodeAnimation? animation = MDialogNodeAnimation.Parse(line);

                if (animation != null)
                {
                    animations.m_Animations.Add((MDialogNodeAnimation)animation);
                }

                line = strReader.ReadLine();
            }

            return animations;
        }
        #endregion
    }
}
