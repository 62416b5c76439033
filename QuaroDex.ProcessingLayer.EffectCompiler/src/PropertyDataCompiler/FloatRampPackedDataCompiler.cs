/*
 * Compiles one float ramp key into a "Frame" element with two float elements, its Time and its
 * Value. The constructor rejects null.
 */
using System;
using System.Xml.Linq;
using QuaroDex.DataLayer.Property.Data;

namespace QuaroDex.ProcessingLayer.EffectCompiler.PropertyDataCompiler
{
	internal sealed class FloatRampPackedDataCompiler : BaseCompiler
	{
		private FloatRampPackedData PackedData{ get; }

		private const string TimeAttributeName = "Time";

		/// <summary>
		/// The constructor takes the concrete FloatRampPackedData type; Activator.CreateInstance in
		/// RampPackedDataCompilerFactory matches it against the value's runtime type.
		/// </summary>
		public FloatRampPackedDataCompiler(FloatRampPackedData packedData)
			:
			base("Frame")
		{
			if (packedData == null)
			{
				throw new ArgumentNullException("packedData");
			}
			this.PackedData = packedData;
		}
		
		public override XElement Compile()
		{
			var result = base.Compile();
			
			result.Add(
				CreateFloatDataElement(TimeAttributeName, PackedData.Time),			
				CreateFloatDataElement(ValueAttributeName, PackedData.Value)
				);
				
			return result;
		}
	}
}
