/*
 * Compiles one color ramp key into a "Frame" element holding its time as a float and its color as
 * a four-float vector with channels in 0..1. The constructor accepts the RampPackedData base type,
 * as RampPackedDataCompilerFactory passes it, and rejects null or any instance that is not
 * ColorRampPackedData.
 */
using System;
using System.Drawing;
using System.Xml.Linq;
using QuaroDex.DataLayer.Property.Data;
using AlnoTix;

namespace QuaroDex.ProcessingLayer.EffectCompiler.PropertyDataCompiler
{
	internal sealed class ColorRampPackedDataCompiler : BaseCompiler
	{
		private ColorRampPackedData PackedData { get; }

		private const string TimeAttributeName = "Time";
		private const string ColorAttributeName = "Color";

		private const string Float4Tag = "float4";
		private const string XAttributeName = "x";
        private const string YAttributeName = "y";
        private const string ZAttributeName = "z";
        private const string WAttributeName = "w";

		public ColorRampPackedDataCompiler(RampPackedData packedData)
			:
			base("Frame")
		{
			if (packedData == null)
			{
				throw new ArgumentNullException("packedData");
			}
			
			PackedData = packedData as ColorRampPackedData;

			if (PackedData == null)
			{
				throw new ArgumentException("ColorRampPackedData expected");
			}
		}
		
		public override XElement Compile()
		{
			var result = base.Compile();
			
			var vec4Value = CreateVec4Value(PackedData.Color); 

			result.Add(
				CreateFloatDataElement(TimeAttributeName, PackedData.Time),			
				CreateVector4DataElement(ColorAttributeName, vec4Value));
				
			return result;
		}

		private Vector4 CreateVec4Value(Color color)
		{
            // ToArgb packs alpha in bits 24-31, red in 16-23, green in 8-15 and blue in 0-7. Each
            // channel is masked out and scaled by 1/255. The 255 mask also drops the sign bits
            // that >> 24 carries in when alpha is 128 or more.
            var argb = color.ToArgb();

			// X, Y, Z, W hold red, green, blue, alpha. Example: opaque red 0xFFFF0000 gives X=1,
			// Y=0, Z=0, W=1, and a red byte of 128 gives X of about 0.502.
			var vec4Value = new Vector4
				{
					X = (255 & (argb >> 16)) * COLOR_TO_FLOAT_RATIO,
					Y = (255 & (argb >> 8)) * COLOR_TO_FLOAT_RATIO,
					Z = (255 & argb) * COLOR_TO_FLOAT_RATIO,
					W = (255 & (argb >> 24)) * COLOR_TO_FLOAT_RATIO
				};

			return vec4Value;
		}

		private const float COLOR_TO_FLOAT_RATIO = 1.0f / 255.0f; 
	}
}
