/*
 * Stores an attack direction for a text key and moves it to and from an XML attribute named
 * "direction". Load reads the base fields first and then the direction, handing FrontToBackUpper
 * to the reader along with the tag. Save adds the direction to the element the base class builds.
 */
using System.Windows.Interop;
using System.Xml.Linq;

namespace DortaLor
{
    public class AttackTextKey : TextKeyBase
    {
        public const string DirectionTag = "direction";
        /// <summary>
        /// A key that is created but never loaded keeps FrontToBackUpper as its direction.
        /// </summary>
        private AnimationAttackEventProperties.MAttackDirection direction = AnimationAttackEventProperties.MAttackDirection.FrontToBackUpper;

        public override TextKeyBase Load(XElement item)
        {
            base.Load(item);
			AnimationAttackEventProperties.MAttackDirection bla = AnimationAttackEventProperties.MAttackDirection.FrontToBackUpper;
            bla = GetAlignmentValue(item, DirectionTag, bla);
			direction = bla;

            return this;
        }

        public override XElement Save()
        {
            var itemNode = base.Save();
            AnimationAttackEventProperties.MAttackDirection directionEnum = Direction;
            // The enum is written through its string form, its member name, which Load reads back
            // by name.
            itemNode.Add(new XAttribute(DirectionTag, directionEnum));

            return itemNode;
        }
        
        public AnimationAttackEventProperties.MAttackDirection Direction
        {
            get
            {
                return direction;
            }
            set
            {

                direction = value;
            }
        }
    }
}
