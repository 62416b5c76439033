/*
 * Compiles a fixed-function property into the base element plus a uint8 function type, followed by
 * float coefficients picked by that type. The constructor rejects anything but a
 * FixedFunctionProperty, and Compile reads only the first data entry. Linear writes A and B,
 * Quadratic writes A to C, and Sinusoidal writes A to D.
 */
using System;
using System.Xml.Linq;
using QuaroDex.DataLayer.Property;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.DataLayer.Property.Types;


namespace QuaroDex.ProcessingLayer.EffectCompiler.PropertyCompiler
{
	/// <summary>
	/// Writes a function type byte followed by coefficients whose meaning depends on that type.
	/// </summary>
	internal class FixedFunctionPropertyCompiler : PropertyCompiler
	{
		private const string FunctionTypeAttributeName = "FunctionType";

		private const string AAttributeName = "A";
		private const string BAttributeName = "B";
		private const string CAttributeName = "C";
		private const string DAttributeName = "D";

		public FixedFunctionPropertyCompiler(QuaroDex.DataLayer.Property.Property property)
			: base(property)
		{
			if (!(property is FixedFunctionProperty))
			{
				throw new ArgumentException("FixedFunctionProperty expected");
			}
		}

		public override XElement Compile()
		{
			// The as-cast yields null when the first entry is another data type, which the next
			// check turns into an exception.
			var data = property.PropertyData[0] as FixedFunctionPropertyData;

			if (data == null)
			{
				throw new Exception("Cannot not find fixed function property data");
			}

			var result = base.Compile();

			// The enum is narrowed to one byte and added before the coefficients that depend on
			// it.
			result.Add(CreateUint8DataElement(FunctionTypeAttributeName, (byte)data.FunctionType));
			
			switch (data.FunctionType)
			{
				case FixedFunctionType.Linear:
					// Ramp stores slope and offset: A = end - start, B = start. Values 2 and 5
					// give A=3, B=2.
					result.Add(
						CreateFloatDataElement(AAttributeName, data.FunctionValues[1] - data.FunctionValues[0]),
						CreateFloatDataElement(BAttributeName, data.FunctionValues[0])
						);
					break;
				// The three values are copied unchanged and in order, so 1, 2 and 3 give A=1, B=2,
				// C=3.
				case FixedFunctionType.Quadratic:
					result.Add(
						CreateFloatDataElement(AAttributeName, data.FunctionValues[0]),
						CreateFloatDataElement(BAttributeName, data.FunctionValues[1]),
						CreateFloatDataElement(CAttributeName, data.FunctionValues[2])
						);
					break;
				// Phase is taken from its own field rather than from FunctionValues, while D
				// copies the third value unscaled.
				case FixedFunctionType.Sinusoidal:
					// Periodic converts cycles to radians for frequency and phase: a frequency of
					// 0.5 becomes B≈3.1416.
					result.Add(
						CreateFloatDataElement(AAttributeName, data.FunctionValues[1]),
						CreateFloatDataElement(BAttributeName, data.FunctionValues[0] * (float)(2 * Math.PI)),
						CreateFloatDataElement(CAttributeName, data.Phase * (float)(2 * Math.PI)),
						CreateFloatDataElement(DAttributeName, data.FunctionValues[2])
						);
					break;
				// Any other enum value, including a number cast outside the named cases, stops
				// compilation.
				default:
					throw new InvalidOperationException("Unknown type of fixed function - " + data.FunctionType);
			}

			return result;
		}
	}
}
