/*
 * Wraps one ramp channel of a module attribute's property so it can be exposed, selected, cloned,
 * swapped with another and clamped to the property's float limits. Exposure and name read straight
 * through to the channel, while selection is kept locally and pushed onto the channel's owner. A
 * factory builds one wrapper per channel of a ramp property's default-platform, default-detail
 * data, and realigns channel ids with the property definition's channel definitions by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaroDex.DataLayer.Platforms;
using QuaroDex.DataLayer.Property.Constraints;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.DataLayer.Property.Types;
using BelraLor.Helpers;

namespace QuaroDex.DataLayer.Module
{
    public class ModuleAttributeParameter
    {
        public readonly RampChannel Channel;
        public ModuleAttribute ModuleAttribute;

        public bool IsExposed
        {
            get 
            { 
                return this.Channel.IsExposed; 
            }
            set 
            { 
                this.Channel.IsExposed = value;   
            }
        }

        bool isSelected;
        public bool IsSelected
        {
            get { return this.isSelected; }
            // Setting true clears Selected on every channel of the owner and then marks this one,
            // so at most one of them stays selected; setting false only changes the local flag and
            // leaves the channel's Selected as it was.
            set
            {
                this.isSelected = value;
                if (this.IsSelected)
                {
                    this.Channel.Owner.Channels.ForEach(c => c.Selected = false);
                    this.Channel.Selected = value;
                }
            }
        }

        public string Name
        {
            get { return this.Channel.Name; }
        }      

        public ModuleAttributeParameter(ModuleAttribute moduleAttribute, RampChannel channel)
        {
            if(moduleAttribute == null)
            {
                throw new ArgumentNullException("moduleAttribute", "Module attribute can't be equal to null");
            }

            if (channel == null)
            {
                throw new ArgumentNullException("channel", "Channel can't be equal to null");
            }

            this.ModuleAttribute = moduleAttribute;
            this.Channel = channel;
        }

        /// <summary>
        /// The copy shares the same module attribute but gets its own channel clone, attached to
        /// the same owner as the original.
        /// </summary>
        public ModuleAttributeParameter Clone()
        {
            return new ModuleAttributeParameter(this.ModuleAttribute, this.Channel.Clone(this.Channel.Owner));
        }

        /// <summary>
        /// Exchanges key frames, type and exposure between the two channels while names and owners
        /// stay put. The new parameter's frames go into a separate list first, because its own list
        /// is cleared before the old one's frames are added.
        /// </summary>
        public static void Swap(ModuleAttributeParameter newModuleAttributeParameter, ModuleAttributeParameter oldModuleAttributeParameter)
        {
            var keyFrames = new List<KeyFrame>(newModuleAttributeParameter.Channel.KeyFrames);

            newModuleAttributeParameter.Channel.KeyFrames.Clear();
            newModuleAttributeParameter.Channel.KeyFrames.AddRange(oldModuleAttributeParameter.Channel.KeyFrames);

            oldModuleAttributeParameter.Channel.KeyFrames.Clear();
            oldModuleAttributeParameter.Channel.KeyFrames.AddRange(keyFrames);

            var oldType = newModuleAttributeParameter.Channel.Type;
            newModuleAttributeParameter.Channel.Type = oldModuleAttributeParameter.Channel.Type;
            oldModuleAttributeParameter.Channel.Type = oldType;

            var isExposed = newModuleAttributeParameter.Channel.IsExposed;
            newModuleAttributeParameter.Channel.IsExposed = oldModuleAttributeParameter.Channel.IsExposed;
            oldModuleAttributeParameter.Channel.IsExposed = isExposed;            

            // Only the old parameter is clamped afterwards, against its own property's limits.
            oldModuleAttributeParameter.ApplyDataConstraints();
        } 
       
        /// <summary>
        /// Missing maximum or minimum constraints fall back to float.MaxValue or float.MinValue,
        /// leaving that side unbounded; with a maximum of 1 and no minimum, each key frame value
        /// goes to MathHelper.Clamp with the range float.MinValue to 1.
        /// </summary>
        public void ApplyDataConstraints()
        {
            var maxContraint = this.ModuleAttribute.Property.PropertyDefinition.GetConstraint<MaximumFloatConstraint>(PlatformManager.DefaultPlatform.Id);
            var minContraint = this.ModuleAttribute.Property.PropertyDefinition.GetConstraint<MinimumFloatConstraint>(PlatformManager.DefaultPlatform.Id);

            var maxValue = maxContraint == null ? float.MaxValue : maxContraint.Value;
            var minValue = minContraint == null ? float.MinValue : minContraint.Value;

            this.Channel.KeyFrames.ForEach(keyFrame => keyFrame.Value = MathHelper.Clamp(keyFrame.Value, minValue, maxValue));
        }
    }

    public static class ModuleAttributeParameterFactory
    {
        /// <summary>
        /// Only ramp properties yield parameters, one per channel in channel order; any other
        /// property type gets an empty list rather than null.
        /// </summary>
        public static IList<ModuleAttributeParameter> GetParametersByProperty(ModuleAttribute parentModuleAttribute, Property.Property property)
        {
            var rampPropertyType = property as RampProperty;
            if (rampPropertyType != null)
            {
                var channels = ((RampPropertyData)(rampPropertyType.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId))).Channels;
                return channels.Select(channel => new ModuleAttributeParameter(parentModuleAttribute, channel)).ToList();
            }

            return new List<ModuleAttributeParameter>(0);
        }

        /// <summary>
        /// Copies ids by index and stops at the shorter list: with 3 channels and 2 definitions,
        /// channels 0 and 1 take the definition ids and channel 2 keeps its own. Non-ramp data is
        /// left untouched.
        /// </summary>
        public static void FixChannelsId(PropertyData propertyData)
        {
            var rampProperty = propertyData as RampPropertyData;
            if (rampProperty != null)
            {
                for (int i = 0; i < rampProperty.Channels.Count && i < rampProperty.Owner.PropertyDefinition.ChannelsDefinition.Count; i++)
                {
                    rampProperty.Channels[i].Id = rampProperty.Owner.PropertyDefinition.ChannelsDefinition[i].Id;
                }
            }
        }
    }
}
