// Stand-in for VisualHint SmartPropertyGrid: the attributes that the editor's classes put on
// their properties. Written from the callers.
using System;
using System.ComponentModel;

namespace VisualHint.SmartPropertyGrid
{
    /// <summary>Category with an explicit place among the categories (lower first).</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class SortedCategoryAttribute : CategoryAttribute
    {
        public SortedCategoryAttribute(string category, int categoryOrder) : base(category)
        {
            CategoryOrder = categoryOrder;
        }

        public int CategoryOrder { get; }
    }

    /// <summary>Names the look (drawing) class of a property.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class PropertyLookAttribute : Attribute
    {
        public PropertyLookAttribute(Type lookType)
        {
            LookType = lookType;
        }

        public Type LookType { get; }
    }

    /// <summary>Names the feel (in-place editor) of a property, e.g. "checkbox", "button", "list".</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class PropertyFeelAttribute : Attribute
    {
        public PropertyFeelAttribute(string feelName)
        {
            FeelName = feelName;
        }

        public string FeelName { get; }
    }

    /// <summary>Validator type and the arguments of its constructor.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class PropertyValidatorAttribute : Attribute
    {
        public PropertyValidatorAttribute(Type validatorType) : this(validatorType, new object[0])
        {
        }

        public PropertyValidatorAttribute(Type validatorType, object[] constructorArguments)
        {
            ValidatorType = validatorType;
            ConstructorArguments = constructorArguments;
        }

        public Type ValidatorType { get; }
        public object[] ConstructorArguments { get; }

        public PropertyValidatorBase CreateValidator()
        {
            return (PropertyValidatorBase)Activator.CreateInstance(ValidatorType, ConstructorArguments);
        }
    }

    /// <summary>Texts shown instead of the standard values (bool, enum) in their order.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class PropertyValueDisplayedAsAttribute : Attribute
    {
        public PropertyValueDisplayedAsAttribute(string[] displayedStrings)
        {
            DisplayedStrings = displayedStrings;
        }

        public string[] DisplayedStrings { get; }
    }

    /// <summary>The property gets no row.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class PropertyHideAttribute : Attribute
    {
    }

    /// <summary>The property is shown but cannot be edited.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class PropertyDisableAttribute : Attribute
    {
    }

    /// <summary>Settings of the track bar that edits a number.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class TrackBarSettingsAttribute : Attribute
    {
        public TrackBarSettingsAttribute(float resolution, float smallChange, float largeChange)
        {
            Resolution = resolution;
            SmallChange = smallChange;
            LargeChange = largeChange;
        }

        public float Resolution { get; }
        public float SmallChange { get; }
        public float LargeChange { get; }
    }
}
