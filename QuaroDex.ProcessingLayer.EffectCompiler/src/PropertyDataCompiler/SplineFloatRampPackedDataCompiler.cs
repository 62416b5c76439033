/*
 * Compiles one spline float ramp segment into a "Frame" element with five float elements. These
 * are the segment's EndTime, written under "Time", and its A, B, C and D values. The constructor
 * accepts the RampPackedData base type, as RampPackedDataCompilerFactory passes it, and rejects
 * null or any other subtype.
 */
using System;
using System.Xml.Linq;
using QuaroDex.DataLayer.Property.Data;

namespace QuaroDex.ProcessingLayer.EffectCompiler.PropertyDataCompiler
{
	internal sealed class SplineFloatRampPackedDataCompiler : BaseCompiler
	{
		private SplineFloatRampPackedData PackedData { get; }

		private const string TimeAttributeName = "Time";
		private const string AAtributeName = "A";
		private const string BAtributeName = "B";
		private const string CAtributeName = "C";
		private const string DAtributeName = "D";

		public SplineFloatRampPackedDataCompiler(RampPackedData packedData)
			:
			base("Frame")
		{
			if (packedData == null)
			{
				throw new ArgumentNullException("packedData");
			}
			if (!(packedData is SplineFloatRampPackedData))
			{
				throw new ArgumentException("SplineFloatRampPackedData expected");
			}
			
			// The type check above guarantees this cast is not null.
			PackedData = packedData as SplineFloatRampPackedData;
		}

		public override XElement Compile()
		{
			var result = base.Compile();

			// Time holds EndTime, so each spline frame is keyed by the time at which its segment
			// ends. The plain float and color frames write their own Time field instead.
			result.Add(
				CreateFloatDataElement(TimeAttributeName, PackedData.EndTime),
				CreateFloatDataElement(AAtributeName, PackedData.A),
				CreateFloatDataElement(BAtributeName, PackedData.B),
				CreateFloatDataElement(CAtributeName, PackedData.C),
				CreateFloatDataElement(DAtributeName, PackedData.D)
				);

			return result;
		}
	}
}
