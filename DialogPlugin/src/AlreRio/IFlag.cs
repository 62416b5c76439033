using System;
using System.ComponentModel;

namespace AlreRio
{
    /// <summary>
    /// One flag of a flag set (id, display name, check value and optional parameter); MFlagData
    /// implements it.
    /// </summary>
    public interface IFlag : ICloneable
    {
        string Id { get; }
        string Name { get; set; }
        bool CheckValue { get; set; }
        object ParamValue { get; set; }
        string GetParamDisplayString(ITypeDescriptorContext context);
    }

    /// <summary>
    /// A flag category as the flag editors see it; MFlagDescription implements it.
    /// </summary>
    public interface IFlagInfo
    {
        string Name { get; }
        System.Drawing.Color Color { get; set; }
        bool HasExtraParam { get; }
        TypeConverter TypeConverter { get; }
        bool RestrictValuesToDefault { get; }
        bool CreationAllowed { get; set; }
    }
}
