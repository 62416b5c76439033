/*
 * Picks the frame compiler for a packed ramp value by the value's exact runtime type and builds it
 * by reflection, passing the value to the compiler's constructor.
 */
using System;
using System.Collections.Generic;
using QuaroDex.DataLayer.Property.Data;


namespace QuaroDex.ProcessingLayer.EffectCompiler.PropertyDataCompiler
{	
	internal sealed class RampPackedDataCompilerFactory
	{
		/// <summary>
		/// The lookup is by exact type, not inheritance, so an unlisted subclass throws
		/// KeyNotFoundException and a null argument throws on GetType. Both color key kinds share
		/// ColorRampPackedDataCompiler.
		/// </summary>
		private static Dictionary<Type, Type> rampPackedDataCompilerType = new Dictionary<Type, Type>
		{
			{typeof(FloatRampPackedData), typeof(FloatRampPackedDataCompiler)},
			{typeof(ColorRampPackedData), typeof(ColorRampPackedDataCompiler)},
			{typeof(FreeTangentSplineColorRampPackedData), typeof(ColorRampPackedDataCompiler)},
			{typeof(SplineFloatRampPackedData), typeof(SplineFloatRampPackedDataCompiler)}
		};

		public static BaseCompiler Create(RampPackedData packedData)
		{
			return (BaseCompiler)Activator.CreateInstance(
                                rampPackedDataCompilerType[packedData.GetType()], packedData);
		}
	}
}
