/*
 * Compiles a ramp channel into a "Frames" element. It holds a one-byte frame type and a children
 * element with one frame per packed value from GetValuesForBinaryBank. Each frame is compiled by
 * whichever compiler RampPackedDataCompilerFactory picks for that value's runtime type.
 */
using System;
using System.Xml.Linq;
using QuaroDex.DataLayer.Property.Data;

namespace QuaroDex.ProcessingLayer.EffectCompiler.PropertyDataCompiler
{
	internal sealed class RampChannelCompiler : BaseCompiler
	{
		public RampChannel Channel { get; }

		private const string FrameTypeAttributeName = "FrameType";

		public RampChannelCompiler(RampChannel channel)
			:
			base("Frames")
		{
			// channel is not null-checked here, and Compile dereferences it.
			this.Channel = channel;
		}
	
		public override XElement Compile()
		{
			var result = base.Compile();
			
			result.Add(CreateUint8DataElement(FrameTypeAttributeName, ConvertChannelType(Channel.Type)));
			var childrenItem = new XElement(ChildrenTag);
				
			result.Add(childrenItem);

			Channel.GetValuesForBinaryBank().ForEach(
				rampPackedData =>
					{
						childrenItem.Add(RampPackedDataCompilerFactory.Create(rampPackedData).Compile());
					}
				);

			return result;
		}
		
		/// <summary>
		/// SplineFloat channels are written with the Float type code. Every other type is written
		/// as its own enum value cast to a byte.
		/// </summary>
		private byte ConvertChannelType(RampChannelType type)
		{
			if (type == RampChannelType.SplineFloat)
			{
				return (byte)RampChannelType.Float;
			}
			else
			{
				return (byte)type;
			}
		}
	}
}
