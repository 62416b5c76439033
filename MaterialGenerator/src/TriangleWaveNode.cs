/*
 * Emits shader code for a triangle wave of the Value input, optionally eased and rescaled into a
 * range. The base wave is |frac(v + 0.5) * 2 − 1|, stored in a temporary. When Smooth is set, the
 * code also writes t*t*(3 − 2t) of that temporary into a second temporary. A remap to min + t*(max
 * − min) is emitted only when a bound is connected or the bound properties differ from 0 and 1,
 * and the output Tag is the last temporary written.
 */
using System;
using System.Runtime.Serialization;
using NodeGraph;
using System.Linq;

namespace MaterialGenerator
{
	[DataContract]
	public class TriangleWaveNode : MaterialFragmentNode
	{
		#region Properties
		/// <summary>
		/// Fallback bounds used when Min or Max is unconnected. With the defaults 0 and 1 and
		/// nothing connected, no remap code is emitted.
		/// </summary>
		[DataMember]
		public float Minimum {
			get;
			set;
		}
		
		[DataMember]
		public float Maximum {
			get;
			set;
		}
		
		/// <summary>
		/// When true, the wave is passed through the smoothstep-style polynomial, which keeps 0 and
		/// 1 fixed and has zero slope at both ends.
		/// </summary>
		[DataMember]
		public bool Smooth {
			get;
			set;
		}
		#endregion
		
		[DataMember]
		private NodeConnector m_ValueConnector;
		
		[DataMember]
		private NodeConnector m_MinConnector;
		
		[DataMember]
		private NodeConnector m_MaxConnector;
		
		[DataMember]
		private NodeConnector m_ResultConnector;

		public TriangleWaveNode() : base("TriangleWave")
		{
			InitializeValueTypes(new StreamingContext());
			InitializeReferenceTypes(new StreamingContext());
		}
		
		/// <summary>
		/// Runs before member values are read, so data without these members keeps 0, 1 and false.
		/// </summary>
		[OnDeserializing]
		private void InitializeValueTypes(StreamingContext context)
		{
			Minimum = 0.0f;
			Maximum = 1.0f;
			Smooth = false;
		}
		
		[OnDeserialized]
		private void InitializeReferenceTypes(StreamingContext context)
		{
			if (m_ValueConnector == null)
			{
				m_ValueConnector = new NodeConnector("", ConnectorType.Input);
				AddConnector(m_ValueConnector);
			}
			m_ValueConnector.Name = "Value";
			
			if (m_MinConnector == null)
			{
				m_MinConnector = new NodeConnector("Min", ConnectorType.Input);
				AddConnector(m_MinConnector);
			}
			
			if (m_MaxConnector == null)
			{
				m_MaxConnector = new NodeConnector("Max", ConnectorType.Input);
				AddConnector(m_MaxConnector);
			}
			
			if (m_ResultConnector == null)
			{
				m_ResultConnector = new NodeConnector("", ConnectorType.Output);
				AddConnector(m_ResultConnector);
			}
		}
		
		public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
		{
			m_Errors.Clear();
			
            ShaderVariable valueVar = null;
            ShaderVariable minVar = null;
            ShaderVariable maxVar = null;
			
			if(m_ValueConnector.Connected)
                valueVar = m_ValueConnector.Connections.First().From.Tag as ShaderVariable;
			if(m_MinConnector.Connected)
                minVar = m_MinConnector.Connections.First().From.Tag as ShaderVariable;
			if(m_MaxConnector.Connected)
                maxVar = m_MaxConnector.Connections.First().From.Tag as ShaderVariable;

			// check inputs
			if (valueVar == null)
            {
				m_Errors.Add(new MaterialFragmentNodeError(this, "Value-input not connected"));
                return false;
            }
            // Connected bounds must have exactly the Value type; constants taken from the
            // properties skip this check.
            if (minVar != null && valueVar.Type != minVar.Type)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Min-input type is not compatible with Value-input type (" + valueVar.Type + ")"));
                return false;
            }
            if (maxVar != null && valueVar.Type != maxVar.Type)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Max-input type is not compatible with Value-input type (" + valueVar.Type + ")"));
                return false;
            }

			// calculate
			ShaderVariable triangleTempVar1 = null;
			ShaderVariable triangleTempVar2 = null;
			ShaderVariable lerpTempVar = null;

			try
			{
                // Example: v = 0 gives |0.5*2 − 1| = 0, v = 0.25 gives |0.75*2 − 1| = 0.5, and v =
                // 0.5 gives |0*2 − 1| = 1. So the wave has period 1 and peaks at half-integers.
                var addVar = func.Add(valueVar, func.CreateFloat(0.5f));
                var fracVar = func.Frac(addVar);
                var timesTwoVar = func.Multiply(fracVar, func.CreateFloat(2.0f));
                var subOneVar = func.Subtract(timesTwoVar, func.CreateFloat(1.0f));
                var absVar = func.Abs(subOneVar);
                // Declared with the Value type so that the temporary matches the shape of the
                // input.
                triangleTempVar1 = func.DeclareVariable(valueVar.Type);
                var absTempVar2 = new ShaderVariable(triangleTempVar1.Type, triangleTempVar1.Code);
                func.AddCommentLine("TriangleWave");
                func.AddCodeLine(func.Equalize(absTempVar2, absVar).Code);

				if (Smooth)
				{
                    // Example: t = 0.25 gives 0.0625 * 2.5 = 0.15625, while t = 0.5 stays 0.5.
                    var temp1 = func.Multiply(triangleTempVar1, triangleTempVar1);
                    var temp2 = func.Subtract(func.CreateFloat(3.0f), func.Multiply(func.CreateFloat(2.0f), triangleTempVar1));
					var ssVar = func.Multiply(temp1, temp2);

                    triangleTempVar2 = func.DeclareVariable(ssVar.Type);
					var ssTempVar2 = new ShaderVariable(triangleTempVar2.Type, triangleTempVar2.Code);
					func.AddCommentLine("Smooth TriangleWave");
					func.AddCodeLine(func.Equalize(ssTempVar2, ssVar).Code);
				}

                ShaderVariable minTempVar = minVar != null ? minVar : func.CreateFloat(Minimum);
                ShaderVariable maxTempVar = maxVar != null ? maxVar : func.CreateFloat(Maximum);

				// Example: min 2, max 4 and t = 0.5 give 0.5 * 2 + 2 = 3. The defaults 0 and 1
				// would leave t unchanged, so the step is skipped for them.
				if(minVar != null || maxVar != null || Minimum != 0.0f || Maximum != 1.0f)
				{
					var triangleVar = triangleTempVar2 != null ? triangleTempVar2 : triangleTempVar1;
					var maxMinVar = func.Subtract(maxTempVar, minTempVar);
					var lerpInVar = func.Multiply(triangleVar, maxMinVar);
					var lerpOutVar = func.Add(lerpInVar, minTempVar);
					lerpTempVar = func.DeclareVariable(lerpOutVar.Type);
					var lerpOutTempVar2 = new ShaderVariable(lerpTempVar.Type, lerpTempVar.Code);
					func.AddCommentLine("Bring TriangleWave between range [min, max]");
					func.AddCodeLine(func.Equalize(lerpOutTempVar2, lerpOutVar).Code);
				}
			}
			catch(ShaderGenerateException e)
			{
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
				return false;
			}

			// generate
			ShaderVariable outVar = null;
			// The most processed stage wins: the remapped wave first, then the smoothed wave, then
			// the plain wave.
			if(lerpTempVar != null)
				outVar = lerpTempVar;
			else if(triangleTempVar2 != null)
				outVar = triangleTempVar2;
			else
				outVar = triangleTempVar1;
			
			// done
			m_ResultConnector.Tag = outVar;
			return true;
		}
	}
}
