/*
 * Each property class is paired with one data class through CreatePropertyData, which returns new
 * data owned by that property, so the data class decides how a value is saved, loaded, compared
 * and cloned. Several property types share one of these classes. The string classes form a chain:
 * FixedStringProperty and GuidProperty derive from StringProperty, yet each returns its own data
 * class.
 */
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.DataLayer.Property.Definitions;

namespace QuaroDex.DataLayer.Property.Types
{
	public class IntegerProperty : Property
	{
		public IntegerProperty(PropertyDefinition propertyDefinition) : base(propertyDefinition) { }
		/// <summary>
		/// The new data gets this property as its owner, whereas Clone on the data takes an owner
		/// argument, so a copy can be attached to another property.
		/// </summary>
		public override PropertyData CreatePropertyData() { return new IntegerPropertyData(this); }
	}

	public class IntegerRangeProperty : Property
	{
		public IntegerRangeProperty(PropertyDefinition propertyDefinition) : base(propertyDefinition) { }
		public override PropertyData CreatePropertyData() { return new IntegerRangePropertyData(this); }
	}

	public class FloatProperty : Property
	{
		public FloatProperty(PropertyDefinition propertyDefinition) : base(propertyDefinition) { }
		public override PropertyData CreatePropertyData() { return new FloatPropertyData(this); }
	}

	public class FloatRangeProperty : Property
	{
		public FloatRangeProperty(PropertyDefinition propertyDefinition) : base(propertyDefinition) { }
		public override PropertyData CreatePropertyData() { return new FloatRangePropertyData(this); }
	}

	public class Vector3Property : Property
	{
		public Vector3Property(PropertyDefinition propertyDefinition) : base(propertyDefinition) { }
		public override PropertyData CreatePropertyData() { return new Vector3PropertyData(this); }
	}

	public class StringProperty : Property
	{
		public StringProperty(PropertyDefinition propertyDefinition) : base(propertyDefinition) { }
		public override PropertyData CreatePropertyData() { return new StringPropertyData(this); }
	}

	public class FixedStringProperty : StringProperty
	{
		public FixedStringProperty(PropertyDefinition propertyDefinition) : base(propertyDefinition) { }
		/// <summary>
		/// Overriding again means a FixedStringProperty never gets plain StringPropertyData,
		/// although type tests against StringProperty still match it.
		/// </summary>
		public override PropertyData CreatePropertyData() { return new FixedStringPropertyData(this); }
	}

	public class GuidProperty : FixedStringProperty
	{
		public GuidProperty(PropertyDefinition propertyDefinition) : base(propertyDefinition) { }
		/// <summary>
		/// A GuidProperty is also a FixedStringProperty and a StringProperty for any type test, but
		/// its data is GuidPropertyData.
		/// </summary>
		public override PropertyData CreatePropertyData() { return new GuidPropertyData(this); }
	}

	public class FixedFunctionProperty : Property
	{
		public FixedFunctionProperty(PropertyDefinition propertyDefinition) : base(propertyDefinition) { }
		public override PropertyData CreatePropertyData() { return new FixedFunctionPropertyData(this); }

		/// <summary>
		/// Whether the editor moves the control points of the graph together.
		/// </summary>
		public bool ControlPointsLinked { get; set; }
	}

	/// <summary>
	/// Property whose data is a set of ramp channels.
	/// </summary>
	public abstract class RampProperty : Property
	{
		/// <summary>
		/// The constructor is protected and no CreatePropertyData is declared here, so only the
		/// concrete ramps below are created, each with its own data class.
		/// </summary>
		protected RampProperty(PropertyDefinition propertyDefinition) : base(propertyDefinition) { }
	}

	public class FloatRampProperty : RampProperty
	{
		public FloatRampProperty(PropertyDefinition propertyDefinition) : base(propertyDefinition) { }
		public override PropertyData CreatePropertyData() { return new FloatRampPropertyData(this); }
	}

	public class ColorRampProperty : RampProperty
	{
		public ColorRampProperty(PropertyDefinition propertyDefinition) : base(propertyDefinition) { }
		public override PropertyData CreatePropertyData() { return new ColorRampPropertyData(this); }
	}
}
