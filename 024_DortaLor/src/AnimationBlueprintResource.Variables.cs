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
    /// A blueprint variable naming the animation resource a sequence plays.
    /// </summary>
    public sealed class AnimationBlueprintAnimationSequenceVariable : AnimationBlueprintStringVariableBase
    {
        public unsafe AnimationBlueprintAnimationSequenceVariable(gn.GenomeVariant* var, string name, Guid uuid)
            : base(var, name, uuid, true)
        {
        }

        protected sealed override unsafe string GetStringFromVariant(gn.GenomeVariant* var)
        {
            return new string(gn.GenomeVariantHelper.GetCString(gn.GenomeVariantHelper.GetString(var)));
        }
    }
}
