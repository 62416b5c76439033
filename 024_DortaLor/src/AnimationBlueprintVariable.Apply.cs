using gn;

namespace DortaLor
{
    // ApplyChanges writes the edited value back into the variant of the blueprint.

    public sealed partial class AnimationBlueprintBooleanVariable
    {
        public sealed override unsafe void ApplyChanges()
        {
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
        public override unsafe void ApplyChanges()
        {
            if (this.m_Variant != null)
                GenomeVariantHelper.SetString(this.m_Variant, this.m_Value);
        }
    }

    public sealed partial class AnimationBlueprintVector3Variable
    {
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
