using System;
using System.Collections.Generic;

namespace DortaLor
{
    public partial class AnimationBlueprintResource
    {
        /// <summary>
        /// Wraps each variable of the blueprint by the kind of its value, sequences last.
        /// </summary>
        private unsafe void FillParametersFromSource(ls.AnimationBlueprintResource* resource)
        {
            List<AnimationBlueprintVariable> variables = new List<AnimationBlueprintVariable>();
            int count = ls.Globals.AnimationBlueprint_GetVariableCount(resource);
            for (int i = 0; i < count; ++i)
            {
                string name;
                Guid uuid;
                gn.GenomeVariant* variant = ls.Globals.AnimationBlueprint_GetVariable(resource, i, out name, out uuid);
                variables.Add(CreateVariable(variant, name, uuid));
            }
            variables.Sort(new VariableComparer());
            m_Variables = variables;
            RaiseReloaded(this, EventArgs.Empty);
        }

        /// <summary>
        /// Wraps one blueprint variable by the kind of its value; edits apply at once.
        /// </summary>
        internal static unsafe AnimationBlueprintVariable CreateVariable(gn.GenomeVariant* variant, string name, Guid uuid)
        {
            switch (variant->mType)
            {
                case 0: return new AnimationBlueprintBooleanVariable(variant, name, uuid);
                case 1: return new AnimationBlueprintIntegerVariable(variant, name, uuid);
                case 2: return new AnimationBlueprintFloatVariable(variant, name, uuid);
                case 3: return new AnimationBlueprintStringVariable(variant, name, uuid);
                case 4: return new AnimationBlueprintVector3Variable(variant, name, uuid);
                case 6: return new AnimationBlueprintFixedStringVariable(variant, name, uuid);
                default: return new AnimationBlueprintAnimationSequenceVariable(variant, name, uuid);
            }
        }

        /// <summary>
        /// Orders variables by name, as the blueprint's variable list shows them.
        /// </summary>
        internal static void SortVariables(List<AnimationBlueprintVariable> variables)
        {
            variables.Sort(new VariableComparer());
        }
    }

    /// <summary>
    /// A blueprint variable naming the animation resource a sequence plays. The variant holds the
    /// resource id as text; Guid.Empty means no animation is assigned.
    /// </summary>
    public sealed class AnimationBlueprintAnimationSequenceVariable : AnimationBlueprintVariable
    {
        private Guid m_Value;

        public unsafe AnimationBlueprintAnimationSequenceVariable(gn.GenomeVariant* var, string name, Guid uuid)
            : base(var, name, uuid, true)
        {
            InitializeValueFromVariant();
        }

        public Guid Value
        {
            get { return m_Value; }
            set
            {
                m_Value = value;
                if (m_AutoApply)
                {
                    ApplyChanges();
                }
            }
        }

        /// <summary>
        /// Name of the assigned animation resource; empty when none is assigned or it is unknown.
        /// </summary>
        public string FullAnimationName
        {
            get
            {
                Resource resource = m_Value != Guid.Empty ? ResourceManager.Instance.GetResource(m_Value) : null;
                return resource != null ? resource.Name : string.Empty;
            }
        }

        public override string Text
        {
            get { return FullAnimationName; }
        }

        public override unsafe void ApplyChanges()
        {
            if (m_Variant != null)
                gn.GenomeVariantHelper.SetString(m_Variant, m_Value == Guid.Empty ? string.Empty : m_Value.ToString());
        }

        public override void RevertChanges()
        {
            InitializeValueFromVariant();
        }

        public override void RefreshValue()
        {
            InitializeValueFromVariant();
        }

        private unsafe void InitializeValueFromVariant()
        {
            Guid id;
            m_Value = m_Variant != null && Guid.TryParse(new string(gn.GenomeVariantHelper.GetCString(gn.GenomeVariantHelper.GetString(m_Variant))), out id)
                ? id
                : Guid.Empty;
        }
    }
}
