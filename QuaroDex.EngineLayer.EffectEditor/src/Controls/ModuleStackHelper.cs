/*
 * Builds the ExpandableListItem rows of a module stack at three indent levels: a module row, its
 * attribute rows at level 1, and their parameter rows at level 2. Each row copies selection, mute,
 * lock, collapse and exposure state from the data model. Attribute and parameter rows take their
 * muting from the owning module and are highlighted when they or any ancestor are selected.
 */
using QuaroDex.DataLayer.Module;
using UiLibrary.Controls;

namespace QuaroDex.EngineLayer.EffectEditor.Controls
{
    internal static class ModuleStackHelper
    {
        public static ExpandableListItem CreateModuleItem(Module module)
        {
            // The left arrow points right for a collapsed module and down for an expanded one.
            return new ExpandableListItem(module)
            {
                Border = ExpandableListItem.BorderStyle.Right,
                IsSelected = module.IsSelected,
                Text = module.Name,
                HasLeftArrow = true,
                IsLockable = true,
                IsLocked = module.IsLocked,
                IsMuteable = true,
                IsMuted = module.IsMuted,
                LeftArrow = module.IsCollapsed
                                ? ExpandableListItem.ArrowDirection.Right
                                : ExpandableListItem.ArrowDirection.Down
            };
        }

        public static ExpandableListItem CreateAttributeItem(ModuleAttribute moduleAttribute)
        {
            // An attribute row is exposable when the definition has parameters and the attribute
            // holds none, exactly one, or a count different from the definition. With a definition
            // of 3 and 3 held parameters, only the parameter rows are exposable; with 1 and 1,
            // both levels are.
            var isExposable = moduleAttribute.AttributeDefinition.NumberOfParameters > 0 &&
                              (moduleAttribute.Parameters.Count == 0 || moduleAttribute.Parameters.Count == 1
                               || moduleAttribute.Parameters.Count != moduleAttribute.AttributeDefinition.NumberOfParameters);

            // Fixed-function and ramp properties get a right arrow so they can be collapsed.
            var isCollapsible = moduleAttribute.Property is DataLayer.Property.Types.FixedFunctionProperty
                                || moduleAttribute.Property is DataLayer.Property.Types.RampProperty;

            var listItem = new ExpandableListItem(moduleAttribute)
            {
                IsMuted = moduleAttribute.Owner.IsMuted,
                Border = ExpandableListItem.BorderStyle.None,
                HasRightArrow = isCollapsible,
                IsExposable = isExposable,
                AcceptsInput = moduleAttribute.Property.PropertyDefinition.AcceptsInput,
                IsHighlighted = moduleAttribute.IsSelected || moduleAttribute.Owner.IsSelected,
                IsSelected = moduleAttribute.IsSelected,
                LevelIndent = 1,
                Text = moduleAttribute.Name
            };

            // IsExposed and IsInputSet are copied only when the row supports them.
            if (isExposable)
            {
                listItem.IsExposed = moduleAttribute.IsExposed;
            }

            if (listItem.AcceptsInput)
            {
                listItem.IsInputSet = moduleAttribute.Property.HasInput;
            }

            if (isCollapsible)
            {
                // A collapsible row's arrow follows IsCollapsed, and the row is drawn with a
                // vertical offset of 3.
                listItem.RightArrow = moduleAttribute.IsCollapsed
                                          ? ExpandableListItem.ArrowDirection.Right
                                          : ExpandableListItem.ArrowDirection.Down;
                listItem.VerticalOffset = 3;
            }

            return listItem;
        }

        public static ExpandableListItem CreateParameterItem(ModuleAttributeParameter moduleAttributeParameter)
        {
            // A parameter row is exposable only when the attribute holds exactly as many
            // parameters as its definition, which is the case the attribute row excludes unless
            // that count is 1.
            var isExposable = moduleAttributeParameter.ModuleAttribute.AttributeDefinition.NumberOfParameters > 0 &&
                              moduleAttributeParameter.ModuleAttribute.Parameters.Count ==
                              moduleAttributeParameter.ModuleAttribute.AttributeDefinition.NumberOfParameters;

            var listItem = new ExpandableListItem(moduleAttributeParameter)
                               {
                                   IsSelected = moduleAttributeParameter.IsSelected,
                                   Text = moduleAttributeParameter.Name,
                                   Border = ExpandableListItem.BorderStyle.None,
                                   IsExposable = isExposable,
                                   IsHighlighted = moduleAttributeParameter.IsSelected || moduleAttributeParameter.ModuleAttribute.IsSelected ||
                                       moduleAttributeParameter.ModuleAttribute.Owner.IsSelected,
                                   IsMuted = moduleAttributeParameter.ModuleAttribute.Owner.IsMuted,
                                   LevelIndent = 2,
                               };

            if (isExposable)
            {
                listItem.IsExposed = moduleAttributeParameter.IsExposed;
            }

            return listItem;
        }
    }
}
