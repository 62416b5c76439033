/*
 * Picks and builds the compiler for a property from the runtime type of its definition's property
 * type, not from the property object itself. The table maps each registered property type class to
 * a compiler class, and several types share one compiler: both ramp types go to the ramp compiler,
 * and drop-down lists and integer sliders both go to the integer compiler. Create then builds that
 * compiler through reflection, passing the property to its constructor.
 */
using System;
using System.Collections.Generic;

namespace QuaroDex.ProcessingLayer.EffectCompiler.PropertyCompiler
{
  static class PropertyCompilerFactory
  {
    public static PropertyCompiler Create(DataLayer.Property.Property property)
    {
      // The lookup matches the exact runtime type, so a subclass of a registered type throws
      // KeyNotFoundException. An exception thrown inside the chosen constructor arrives wrapped in
      // a TargetInvocationException.
      return (PropertyCompiler)Activator.CreateInstance(factoryTypes[property.PropertyDefinition.PropertyType.GetType()], property);
    }

    private static readonly Dictionary<Type, Type> factoryTypes = new Dictionary<Type, Type>()
    {
      { typeof(DataLayer.Property.Types.BooleanPropertyType),  typeof(BooleanPropertyCompiler) },
      { typeof(DataLayer.Property.Types.ColorRampPropertyType), typeof(RampPropertyCompiler) },
      { typeof(DataLayer.Property.Types.CustomStringPropertyType), typeof(FixedStringPropertyCompiler) },
      { typeof(DataLayer.Property.Types.DropDownListPropertyType), typeof(IntegerPropertyCompiler) },
      { typeof(DataLayer.Property.Types.FileNamePropertyType), typeof(StringPropertyCompiler) },
      { typeof(DataLayer.Property.Types.FixedFunctionPropertyType), typeof(FixedFunctionPropertyCompiler) },
      { typeof(DataLayer.Property.Types.FloatSliderPropertyType), typeof(FloatPropertyCompiler) },
      { typeof(DataLayer.Property.Types.FloatRampPropertyType), typeof(RampPropertyCompiler) },
      { typeof(DataLayer.Property.Types.FloatRangeSliderPropertyType), typeof(FloatRangePropertyCompiler) },
      { typeof(DataLayer.Property.Types.IntegerSliderPropertyType), typeof(IntegerPropertyCompiler) },
      { typeof(DataLayer.Property.Types.IntegerRangeSliderPropertyType), typeof(IntegerRangePropertyCompiler) },
      { typeof(DataLayer.Property.Types.TextPropertyType), typeof(StringPropertyCompiler) },
      { typeof(DataLayer.Property.Types.Vector3PropertyType), typeof(Vector3PropertyCompiler) },
      { typeof(DataLayer.Property.Types.FixedStringPropertyType), typeof(FixedStringPropertyCompiler) },
      { typeof(DataLayer.Property.Types.GuidPropertyType), typeof(GuidPropertyCompiler) },
    };
  }
}
