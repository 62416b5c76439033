using System.Collections.Generic;

namespace DortaLor
{
    /// <summary>
    /// The animations a visual resource can play, and the type of its skeleton.
    /// </summary>
    public class AnimationBank
    {
        private List<Animation> m_Animations = new List<Animation>();

        public string Type { get; set; }

        public List<Animation> Animations
        {
            get { return m_Animations; }
            set { m_Animations = value; }
        }
    }
}
