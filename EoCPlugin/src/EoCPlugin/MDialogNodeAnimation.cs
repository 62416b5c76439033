/*
 * Pairs a speaker slot index with an animation name. Equality compares both fields, and the text
 * form joins them with a semicolon.
 */
using System;
using System.CodeDom;
using System.Windows.Forms.Design;
using System.Xml.Serialization;
using AlreRio;
using AlnoTix;

namespace EoCPlugin
{
    [Serializable]
    public partial struct MDialogNodeAnimation
    {
        public int Speaker;
        public string Animation;

        /// <summary>
        /// Only a boxed MDialogNodeAnimation can match, so null or any other type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj.GetType().Equals(typeof(MDialogNodeAnimation)))
            {
                MDialogNodeAnimation other = (MDialogNodeAnimation)obj;

                return
                    other.Speaker == Speaker &&
                    other.Animation == Animation;
            }

            return false;
        }

        /// <summary>
        /// Speaker 2 with animation Wave gives "2;Wave".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0};{1}", Speaker, Animation);
        }
    }
}
