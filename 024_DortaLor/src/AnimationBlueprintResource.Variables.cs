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
                switch (variant->mType)
                {
                    case 0: variables.Add(new AnimationBlueprintBooleanVariable(variant, name, uuid)); break;
                    case 1: variables.Add(new AnimationBlueprintIntegerVariable(variant, name, uuid)); break;
                    case 2: variables.Add(new AnimationBlueprintFloatVariable(variant, name, uuid)); break;
                    case 3: variables.Add(new AnimationBlueprintStringVariable(variant, name, uuid)); break;
                    case 4: variables.Add(new AnimationBlueprintVector3Variable(variant, name, uuid)); break;
                    default: variables.Add(new AnimationBlueprintAnimationSequenceVariable(variant, name, uuid)); break;
                }
            }
            variables.Sort(new VariableComparer());
            m_Variables = variables;
            RaiseReloaded(this, EventArgs.Empty);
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
