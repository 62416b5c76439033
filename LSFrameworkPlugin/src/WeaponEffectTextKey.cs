/*
 * A text key naming a weapon and an effect type. Each is an enum saved as its own XML attribute
 * after the base key data.
 */
using System.Xml.Linq;

namespace DortaLor
{
    public class WeaponEffectTextKey : TextKeyBase
    {
        public const string WeaponTag = "weapon";
        public const string EffectTypeTag = "weaponeffecttype";

        AnimationWeaponEffectEventProperties.MWeapon weapon;
        AnimationWeaponEffectEventProperties.MEffectType effectType;

        public override TextKeyBase Load(XElement item)
        {
            base.Load(item);
            // Both enums are read through GetAlignmentValue with a default passed in: Mainhand for
            // the weapon and Slash for the effect type.
            weapon = GetAlignmentValue(item, WeaponTag, AnimationWeaponEffectEventProperties.MWeapon.Mainhand);
            effectType = GetAlignmentValue(item, EffectTypeTag, AnimationWeaponEffectEventProperties.MEffectType.Slash);

            return this;
        }

        public override XElement Save()
        {
            XElement item = base.Save();
            // XAttribute writes each enum by its name, under the same tags that Load reads.
            item.Add(new XAttribute(WeaponTag, weapon));
            item.Add(new XAttribute(EffectTypeTag, effectType));
            return item;
        }

        public AnimationWeaponEffectEventProperties.MWeapon Weapon
        {
            get { return weapon; }
            set { weapon = value; }
        }

        public AnimationWeaponEffectEventProperties.MEffectType EffectType
        {
            get { return effectType; }
            set { effectType = value; }
        }
    }
}
