using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// An action template a visual resource adds for one of its animations: the animation, the
    /// action's full name and its simple name.
    /// </summary>
    public class MCustomActionTemplate
    {
        private readonly AnimationResource m_Animation;
        private readonly string m_Name;
        private readonly string m_SimpleName;

        public MCustomActionTemplate(AnimationResource animation, string name, string simpleName)
        {
            m_Animation = animation;
            m_Name = name;
            m_SimpleName = simpleName;
        }

        public AnimationResource Animation
        {
            get { return m_Animation; }
        }

        public string Name
        {
            get { return m_Name; }
        }

        public string SimpleName
        {
            get { return m_SimpleName; }
        }

        public override string ToString()
        {
            return m_Name;
        }
    }
}
