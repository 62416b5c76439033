/*
 * Each subclass describes one kind of property: a fixed Guid id, a name derived from its class
 * name, a factory for the Property object and one for the matching view data. Several kinds build
 * the same property class, so Boolean, IntegerSlider, DropDownList and Color all hold an integer
 * and differ only in id, name and view data. Kinds that do not override CreateViewData get a plain
 * PropertyViewData.
 */
using System;
using QuaroDex.DataLayer.Property.Definitions;
using QuaroDex.DataLayer.Property.ViewData;

namespace QuaroDex.DataLayer.Property.Types
{
	/// <summary>
	/// Kind of property that a definition names by 'type' and 'typeid'. The name is the class
	/// name without "PropertyType", e.g. "FloatSlider"; PropertyManager creates one instance of
	/// each subclass.
	/// </summary>
	public abstract class PropertyType
	{
		private const string Suffix = "PropertyType";

		protected PropertyType(string id)
		{
			// new Guid throws FormatException on malformed text, so a bad id fails when the type
			// is constructed; each subclass passes its own constant.
			Id = new Guid(id);
			var name = GetType().Name;
			// FloatSliderPropertyType gives "FloatSlider"; a class name lacking the suffix is used
			// whole. GetType returns the runtime subclass, so this works from the base
			// constructor.
			Name = name.EndsWith(Suffix) ? name.Substring(0, name.Length - Suffix.Length) : name;
		}

		public Guid Id { get; private set; }

		public string Name { get; private set; }

		public abstract Property CreateProperty(PropertyDefinition propertyDefinition);

		/// <summary>
		/// Virtual rather than abstract, so kinds with no editor settings, such as the ramps or
		/// text, fall back to this default.
		/// </summary>
		public virtual PropertyViewData CreateViewData()
		{
			return new PropertyViewData();
		}
	}

	public class BooleanPropertyType : PropertyType
	{
		public BooleanPropertyType() : base("8b0e5d7c-3f1a-4a52-9c6e-0b1d2f3a4c01") { }
		/// <summary>
		/// Booleans are integers here, saved and compared like any other IntegerProperty; only
		/// BooleanViewData sets them apart.
		/// </summary>
		public override Property CreateProperty(PropertyDefinition propertyDefinition) { return new IntegerProperty(propertyDefinition); }
		public override PropertyViewData CreateViewData() { return new BooleanViewData(); }
	}

	public class IntegerSliderPropertyType : PropertyType
	{
		public IntegerSliderPropertyType() : base("8b0e5d7c-3f1a-4a52-9c6e-0b1d2f3a4c02") { }
		public override Property CreateProperty(PropertyDefinition propertyDefinition) { return new IntegerProperty(propertyDefinition); }
		/// <summary>
		/// IntegerSliderViewData is the type IntegerPropertyData looks for when clamping, so
		/// returning another type here would stop that clamp.
		/// </summary>
		public override PropertyViewData CreateViewData() { return new IntegerSliderViewData(); }
	}

	public class IntegerRangeSliderPropertyType : PropertyType
	{
		public IntegerRangeSliderPropertyType() : base("8b0e5d7c-3f1a-4a52-9c6e-0b1d2f3a4c03") { }
		/// <summary>
		/// The only integer kind that builds a two-bound IntegerRangeProperty.
		/// </summary>
		public override Property CreateProperty(PropertyDefinition propertyDefinition) { return new IntegerRangeProperty(propertyDefinition); }
		public override PropertyViewData CreateViewData() { return new IntegerRangeSliderViewData(); }
	}

	public class DropDownListPropertyType : PropertyType
	{
		public DropDownListPropertyType() : base("8b0e5d7c-3f1a-4a52-9c6e-0b1d2f3a4c04") { }
		/// <summary>
		/// The selected entry is kept as an integer, as the IntegerPropertyData summary states.
		/// </summary>
		public override Property CreateProperty(PropertyDefinition propertyDefinition) { return new IntegerProperty(propertyDefinition); }
		public override PropertyViewData CreateViewData() { return new DropDownListViewData(); }
	}

	public class FloatSliderPropertyType : PropertyType
	{
		public FloatSliderPropertyType() : base("8b0e5d7c-3f1a-4a52-9c6e-0b1d2f3a4c05") { }
		/// <summary>
		/// FloatPropertyData looks for FloatSliderViewData when clamping, so this pairing is what
		/// bounds the float.
		/// </summary>
		public override Property CreateProperty(PropertyDefinition propertyDefinition) { return new FloatProperty(propertyDefinition); }
		public override PropertyViewData CreateViewData() { return new FloatSliderViewData(); }
	}

	public class FloatRangeSliderPropertyType : PropertyType
	{
		public FloatRangeSliderPropertyType() : base("8b0e5d7c-3f1a-4a52-9c6e-0b1d2f3a4c06") { }
		public override Property CreateProperty(PropertyDefinition propertyDefinition) { return new FloatRangeProperty(propertyDefinition); }
		public override PropertyViewData CreateViewData() { return new FloatRangeSliderViewData(); }
	}

	public class FloatRampPropertyType : PropertyType
	{
		public FloatRampPropertyType() : base("8b0e5d7c-3f1a-4a52-9c6e-0b1d2f3a4c07") { }
		public override Property CreateProperty(PropertyDefinition propertyDefinition) { return new FloatRampProperty(propertyDefinition); }
	}

	public class ColorRampPropertyType : PropertyType
	{
		public ColorRampPropertyType() : base("8b0e5d7c-3f1a-4a52-9c6e-0b1d2f3a4c08") { }
		public override Property CreateProperty(PropertyDefinition propertyDefinition) { return new ColorRampProperty(propertyDefinition); }
	}

	public class FixedFunctionPropertyType : PropertyType
	{
		public FixedFunctionPropertyType() : base("8b0e5d7c-3f1a-4a52-9c6e-0b1d2f3a4c09") { }
		public override Property CreateProperty(PropertyDefinition propertyDefinition) { return new FixedFunctionProperty(propertyDefinition); }
	}

	public class Vector3PropertyType : PropertyType
	{
		public Vector3PropertyType() : base("8b0e5d7c-3f1a-4a52-9c6e-0b1d2f3a4c0a") { }
		public override Property CreateProperty(PropertyDefinition propertyDefinition) { return new Vector3Property(propertyDefinition); }
	}

	public class TextPropertyType : PropertyType
	{
		public TextPropertyType() : base("8b0e5d7c-3f1a-4a52-9c6e-0b1d2f3a4c0b") { }
		public override Property CreateProperty(PropertyDefinition propertyDefinition) { return new StringProperty(propertyDefinition); }
	}

	public class FileNamePropertyType : PropertyType
	{
		public FileNamePropertyType() : base("8b0e5d7c-3f1a-4a52-9c6e-0b1d2f3a4c0c") { }
		/// <summary>
		/// File names and free text both build StringProperty and differ only by id and name;
		/// neither overrides CreateViewData.
		/// </summary>
		public override Property CreateProperty(PropertyDefinition propertyDefinition) { return new StringProperty(propertyDefinition); }
	}

	public class CustomStringPropertyType : PropertyType
	{
		public CustomStringPropertyType() : base("8b0e5d7c-3f1a-4a52-9c6e-0b1d2f3a4c0d") { }
		/// <summary>
		/// Builds the same FixedStringProperty as FixedStringPropertyType below, under a different
		/// id and name.
		/// </summary>
		public override Property CreateProperty(PropertyDefinition propertyDefinition) { return new FixedStringProperty(propertyDefinition); }
	}

	public class FixedStringPropertyType : PropertyType
	{
		public FixedStringPropertyType() : base("8b0e5d7c-3f1a-4a52-9c6e-0b1d2f3a4c0e") { }
		public override Property CreateProperty(PropertyDefinition propertyDefinition) { return new FixedStringProperty(propertyDefinition); }
	}

	/// <summary>
	/// Colour kept as its ARGB integer, as colours are stored everywhere in these files.
	/// </summary>
	public class ColorPropertyType : PropertyType
	{
		public ColorPropertyType() : base("8b0e5d7c-3f1a-4a52-9c6e-0b1d2f3a4c10") { }
		/// <summary>
		/// A colour is held as an IntegerProperty and compared as an int; without a CreateViewData
		/// override it gets no slider view data.
		/// </summary>
		public override Property CreateProperty(PropertyDefinition propertyDefinition) { return new IntegerProperty(propertyDefinition); }
	}

	/// <summary>
	/// Reference to a resource, stored as "ResourceName &lt;ResourceId&gt;"; GuidTypeName on the
	/// definition names the kind of resource.
	/// </summary>
	public class GuidPropertyType : PropertyType
	{
		public GuidPropertyType() : base("8b0e5d7c-3f1a-4a52-9c6e-0b1d2f3a4c0f") { }
		/// <summary>
		/// Through GuidProperty the reference is also a FixedStringProperty, while its data class
		/// is GuidPropertyData.
		/// </summary>
		public override Property CreateProperty(PropertyDefinition propertyDefinition) { return new GuidProperty(propertyDefinition); }
	}
}
