using System;
using System.Collections.Generic;
using EditorFramework;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using EditorFramework.XceedTypeEditors;
using EditorFramework.TypeConverters;
using EoCPluginCSharp;

namespace EoCPlugin
{
    /// <summary>
    /// Converts a mitem to a string, removing some detail information.
    /// </summary>
    public class MItemDisplayNameConverter : TypeConverter
    {
        /// <summary>
        /// Returns whether this converter can convert the object to the specified type,
        /// using the specified context.
        /// </summary>
        /// <param name="context">An <see cref="System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="destinationType">A <see cref="System.Type"/> that represents the type you want to convert to.</param>
        /// <returns>True if this converter can perform the conversion; otherwise, false</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type destinationType)
        {
            // Accepts every source type. ConvertFrom only rewrites strings and passes any other
            // value through unchanged.
            return true;
        }

        /// <summary>
        /// Returns whether this converter can convert the object to the specified type,
        /// using the specified context.
        /// </summary>
        /// <param name="context">An <see cref="System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="destinationType">A <see cref="System.Type"/> that represents the type you want to convert to.</param>
        /// <returns>True if this converter can perform the conversion; otherwise, false</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Accepts every destination type. ConvertTo is not overridden here, so the base
            // TypeConverter does the actual conversion.
            return true;
        }

        /// <summary>
        /// Converts the given object to the type of this converter, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An <see cref="System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The <see cref="System.Globalization.CultureInfo"/> to use as the current culture.</param>
        /// <param name="value">The <see cref="object"/> to convert.</param>
        /// <returns>An <see cref="object"/> that represents the converted value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            string stringValue = value as string;
            if (stringValue != null)
            {
                // Only a leading "[STATS] ", including its trailing space, is removed. For
                // example, "[STATS] Sword" becomes "Sword", while "[STATS]Sword" and "Sword
                // [STATS] " stay as they are.
                if (stringValue.StartsWith("[STATS] "))
                {
                    stringValue = stringValue.Remove(0, "[STATS] ".Length);
                }
                return stringValue;
            }
            else
            {
                // Non-string values, null included, are returned exactly as given.
                return value;
            }
        }
    }

    /// <summary>
    /// Scenery type.
    /// </summary>
    public class MSceneryType : DortaLor.ITemplateType
    {
        /// <summary>
        /// 's_Name'
        /// </summary>
        public static string s_Name { get { return "scenery"; } }

        /// <summary>
        /// 'Name'
        /// </summary>
        public virtual string Name { get { return "scenery"; } }
    }

    /// <summary>
    /// Surface type.
    /// </summary>
    public class MSurfaceType : DortaLor.ITemplateType
    {
        /// <summary>
        /// 's_Name'
        /// </summary>
        public static string s_Name { get { return "surface"; } }

        /// <summary>
        /// 'Name'
        /// </summary>
        public virtual string Name { get { return "surface"; } }
    }

    /// <summary>
    /// Light probe type.
    /// </summary>
    public class MLightProbeType : DortaLor.ITemplateType
    {
        /// <summary>
        /// 's_Name'
        /// </summary>
        public static string s_Name { get { return "lightProbe"; } }

        /// <summary>
        /// 'Name'
        /// </summary>
        public virtual string Name { get { return "lightProbe"; } }
    }
    
    /// <summary>
    /// Spline object type.
    /// </summary>
    public class MSplineType : DortaLor.ITemplateType
    {
	/// <summary>
	/// 's_Name'
	/// </summary>
	public static string s_Name
	{
		get
		{
			// This name is capitalised, unlike the lower-case scenery, surface and lightProbe
			// kinds. s_Name and Name must return the same literal, so change both together.
			return "Spline";
		}
	}

	/// <summary>
	/// 'Name'
	/// </summary>
	public virtual string Name
	{
		get
		{
			// Must match s_Name above.
			return "Spline";
		}
	}
    }

    /// <summary>
    /// Level template type.
    /// </summary>
    public class MLevelTemplateType : DortaLor.ITemplateType
    {
	/// <summary>
	/// 's_Name'
	/// </summary>
	public static string s_Name
	{
		get
		{
			// Capitalised like Spline. s_Name and Name must return the same literal, so change
			// both together.
			return "LevelTemplate";
		}
	}

	/// <summary>
	/// 'Name'
	/// </summary>
	public virtual string Name
	{
		get
		{
			// Must match s_Name above.
			return "LevelTemplate";
		}
	}
    }
}
