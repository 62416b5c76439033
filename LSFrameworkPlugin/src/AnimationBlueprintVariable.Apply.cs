/*
 * Each blueprint variable keeps its edited value in m_Value and writes it back into the native
 * variant m_Variant when ApplyChanges runs. The vector and rotator classes, and the string base,
 * can also read the variant into m_Value. Booleans, integers and floats are written through the
 * pointer GenomeVariantHelper returns for their type, strings through SetString, and vectors and
 * rotators through three consecutive floats from GetVector3. Every ApplyChanges does nothing when
 * m_Variant is null.
 */
using gn;

namespace DortaLor
{
    // ApplyChanges writes the edited value back into the variant of the blueprint.

    public sealed partial class AnimationBlueprintBooleanVariable
    {
        public sealed override unsafe void ApplyChanges()
        {
            // The value is written straight through the returned pointer, so the variant holds
            // m_Value as soon as this returns.
            if (this.m_Variant != null)
                *GenomeVariantHelper.GetBool(this.m_Variant) = this.m_Value;
        }
    }

    public sealed partial class AnimationBlueprintIntegerVariable
    {
        public sealed override unsafe void ApplyChanges()
        {
            if (this.m_Variant != null)
                *GenomeVariantHelper.GetInt(this.m_Variant) = this.m_Value;
        }
    }

    public sealed partial class AnimationBlueprintFloatVariable
    {
        public sealed override unsafe void ApplyChanges()
        {
            if (this.m_Variant != null)
                *GenomeVariantHelper.GetFloat(this.m_Variant) = this.m_Value;
        }
    }

    public abstract partial class AnimationBlueprintStringVariableBase
    {
        /// <summary>
        /// Rereads the string, dropping an edit not yet applied; empty without a variant.
        /// </summary>
        private unsafe void InitializeValueFromVariant()
        {
            this.m_Value = this.m_Variant != null ? GetStringFromVariant(this.m_Variant) : string.Empty;
        }

        public override unsafe void ApplyChanges()
        {
            if (this.m_Variant != null)
                GenomeVariantHelper.SetString(this.m_Variant, this.m_Value);
        }
    }

    public sealed partial class AnimationBlueprintVector3Variable
    {
        private unsafe void InitializeValueFromVariant()
        {
            // Zero is set first, so a variable without a variant reads as zero instead of keeping
            // an old value.
            this.m_Value = BelraLor.Vector3.Zero;
            if (this.m_Variant != null)
            {
                // The pointer gives X, Y and Z at indices 0, 1 and 2, and ApplyChanges writes them
                // back in the same order.
                float* value = GenomeVariantHelper.GetVector3(this.m_Variant);
                this.m_Value = new BelraLor.Vector3(value[0], value[1], value[2]);
            }
        }

        public sealed override unsafe void ApplyChanges()
        {
            if (this.m_Variant != null)
            {
                float* value = GenomeVariantHelper.GetVector3(this.m_Variant);
                value[0] = this.m_Value.X;
                value[1] = this.m_Value.Y;
                value[2] = this.m_Value.Z;
            }
        }
    }

    public sealed partial class AnimationBlueprintRotator3Variable
    {
        private unsafe void InitializeValueFromVariant()
        {
            this.m_Value = BelraLor.Rotator3.Zero;
            if (this.m_Variant != null)
            {
                // A rotator uses the same three-float storage as a vector, also read with
                // GetVector3, with X, Y and Z at indices 0 to 2.
                float* value = GenomeVariantHelper.GetVector3(this.m_Variant);
                this.m_Value = new BelraLor.Rotator3(value[0], value[1], value[2]);
            }
        }

        public sealed override unsafe void ApplyChanges()
        {
            if (this.m_Variant != null)
            {
                float* value = GenomeVariantHelper.GetVector3(this.m_Variant);
                value[0] = this.m_Value.X;
                value[1] = this.m_Value.Y;
                value[2] = this.m_Value.Z;
            }
        }
    }
}
