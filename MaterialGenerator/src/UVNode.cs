/*
 * Supplies one texture coordinate set of the vertex or pixel shader to the material graph through
 * a single output, optionally scaled by U and V tiling.
 */
using System;
using System.Linq;
using NodeGraph;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
	[DataContract]
	public class UVNode : MaterialFragmentNode
	{
		private int m_UVIndex;
		[DataMember]
		private NodeConnector m_OutputConnector;

		[DataMember]
		public int UVIndex
		{
			get { return m_UVIndex; }
			// Clamps to 0..3, so 5 becomes 3 and -1 becomes 0.
			set { m_UVIndex = Math.Max(Math.Min(value, 3), 0); }
		}

		[DataMember]
		public float UTiling { get; set; }
		[DataMember]
		public float VTiling { get; set; }

		public UVNode() : base ("UV")
		{
			Initialize(new StreamingContext());

			m_OutputConnector = new NodeConnector("", ConnectorType.Output);	

			AddConnector(m_OutputConnector);
		}

		/// <summary>
		/// Sets the defaults before members are read during deserialization.
		/// </summary>
		[OnDeserializing]
		private void Initialize(StreamingContext context)
		{
			UVIndex = 0;
			UTiling = VTiling = 1.0f;
		}
				
		public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
		{
			m_Errors.Clear();
			ShaderVariable varUV = null;
			if(shader == effect.VertexShader)
			{
				varUV = effect.AddVertexTexCoords(UVIndex);
			}
			else if(shader == effect.PixelShader)
			{
				varUV = effect.AddPixelTexCoords(UVIndex);
			}
			else
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "Can only use UV node in VS or PS"));
				return false;
			}

			ShaderVariable uv = func.AddInputParameter(varUV);

			// Multiplies only when tiling differs from 1; for example, UTiling 2 and VTiling 1
			// scale the coordinates by (2, 1).
			if(UTiling != 1.0f || VTiling != 1.0f)
				uv = func.Multiply(uv, func.CreateFloat2(UTiling, VTiling));

			m_OutputConnector.Tag = uv;

			return true;
		}
	}
}
