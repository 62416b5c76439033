/*
 * A text key carrying six float settings. Each setting is read from and written to its own XML
 * attribute, named by the tag constants, on top of whatever TextKeyBase loads and saves.
 */
using System.Xml.Linq;

namespace DortaLor
{
    public class RagdollTextKey : TextKeyBase
    {
        /// <summary>
        /// Load and Save use the same constant for each value, so renaming a tag stops older saved
        /// elements from being read under the new name.
        /// </summary>
        public const string AngularVelocityModifierTag = "angular_velocity_modifier";
        public const string LinearVelocityModifierTag = "linear_velocity_modifier";
        public const string LeashSoftnessTag = "leash_softness";
        public const string DurationHardLimitTag = "duration_hard_limit";
        public const string DurationSoftLimitTag = "duration_soft_limit";
        public const string HitImpulseThresholdTag = "hit_impulse_threshold";

        private float angularVelocityModifier;
        private float linearVelocityModifier;
        private float leashSoftness;
        private float durationHardLimit;
        private float durationSoftLimit;
        private float hitImpulseThreshold;

        /// <summary>
        /// base.Load runs first so the shared key data is read before the six floats. Each float
        /// comes from GetFloatValue with its own tag.
        /// </summary>
        public override TextKeyBase Load(XElement item)
        {
            base.Load(item);
            AngularVelocityModifier = GetFloatValue(item, AngularVelocityModifierTag);
            LinearVelocityModifier = GetFloatValue(item, LinearVelocityModifierTag);
            LeashSoftness = GetFloatValue(item, LeashSoftnessTag);
            DurationHardLimit = GetFloatValue(item, DurationHardLimitTag);
            DurationSoftLimit = GetFloatValue(item, DurationSoftLimitTag);
            HitImpulseThreshold = GetFloatValue(item, HitImpulseThresholdTag);

            // Returns this same instance, so callers can use the result of Load directly as the
            // key.
            return this;
        }

        /// <summary>
        /// Starts from the element built by base.Save and appends one attribute per float, using
        /// the same tags that Load reads.
        /// </summary>
        public override XElement Save()
        {
            XElement item = base.Save();
            item.Add(new XAttribute(AngularVelocityModifierTag, AngularVelocityModifier));
            item.Add(new XAttribute(LinearVelocityModifierTag, LinearVelocityModifier));
            item.Add(new XAttribute(LeashSoftnessTag, LeashSoftness));
            item.Add(new XAttribute(DurationHardLimitTag, DurationHardLimit));
            item.Add(new XAttribute(DurationSoftLimitTag, DurationSoftLimit));
            item.Add(new XAttribute(HitImpulseThresholdTag, HitImpulseThreshold));
            return item;
        }

        public float AngularVelocityModifier
        {
            get { return angularVelocityModifier; }
            set { angularVelocityModifier = value; }
        }

        public float LinearVelocityModifier
        {
            get { return linearVelocityModifier; }
            set { linearVelocityModifier = value; }
        }

        public float LeashSoftness
        {
            get { return leashSoftness; }
            set { leashSoftness = value; }
        }

        public float DurationHardLimit
        {
            get { return durationHardLimit; }
            set { durationHardLimit = value; }
        }

        public float DurationSoftLimit
        {
            get { return durationSoftLimit; }
            set { durationSoftLimit = value; }
        }

        public float HitImpulseThreshold
        {
            get { return hitImpulseThreshold; }
            set { hitImpulseThreshold = value; }
        }
    }
}
