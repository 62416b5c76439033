/*
 * Generates shader code that scrolls a texture coordinate over time at the constant rate (USpeed,
 * VSpeed). When Coord is unconnected it falls back to texture coordinate set 0. When Time is
 * unconnected it falls back to the X component of global_Data, each registered on the vertex or
 * pixel stage of the shader being built. The result is passed downstream through the output
 * connector's Tag.
 */
using System;
using System.Linq;
using NodeGraph;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
	[DataContract]
	public class PannerNode : MaterialFragmentNode
	{
		#region Input connectors
		[DataMember]
		private NodeConnector m_CoordInputConnector;

		[DataMember]
		private NodeConnector m_TimeInputConnector;
		#endregion

		#region Output connector
		[DataMember]
		private NodeConnector m_OutputConnector;
		#endregion

		#region Node properties
		[DataMember]
		public float USpeed
		{
			get;
			set;
		}

		[DataMember]
		public float VSpeed
		{
			get;
			set;
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Connectors are created only here. After deserialization they come from the stored
		/// members.
		/// </summary>
		public PannerNode()
			: base("Panner")
		{
			this.Initialize(new StreamingContext());

			// Create input connectors
			m_CoordInputConnector = new NodeConnector("Coord", ConnectorType.Input);
			m_TimeInputConnector = new NodeConnector("Time", ConnectorType.Input);

			// Create output connectors
			m_OutputConnector = new NodeConnector("", ConnectorType.Output);

			// Add connectors
			this.AddConnector(m_CoordInputConnector);
			this.AddConnector(m_TimeInputConnector);

			this.AddConnector(m_OutputConnector);
		}

		/// <summary>
		/// Runs before DataContract deserialization so that missing speed members default to 1.
		/// </summary>
		[OnDeserializing]
		private void Initialize(StreamingContext context)
		{
			USpeed = VSpeed = 1;
		}
		#endregion

		#region Updating
		public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
		{
			// Reset
			m_Errors.Clear();
			// Input Tags are also cleared, then refilled from the connected sources, so a stale
			// value from an earlier update is never reused.
			m_CoordInputConnector.Tag = null;
			m_TimeInputConnector.Tag = null;
			m_OutputConnector.Tag = null;

			ShaderVariable tC = null;
			ShaderVariable time = null;
			if (m_CoordInputConnector.Connected)
				m_CoordInputConnector.Tag = m_CoordInputConnector.Connections.First().From.Tag as ShaderVariable;

			if (m_TimeInputConnector.Connected)
				m_TimeInputConnector.Tag = m_TimeInputConnector.Connections.First().From.Tag as ShaderVariable;

			tC = m_CoordInputConnector.Tag as ShaderVariable;
			time = m_TimeInputConnector.Tag as ShaderVariable;

			if (tC == null)
			{
				ShaderVariable texCoord;
				if (shader == effect.VertexShader)
					texCoord = effect.AddVertexTexCoords(0);
				else
					texCoord = effect.AddPixelTexCoords(0);

				// The texture coordinate becomes an input parameter of func, so the generated
				// function receives it from the shader stage.
				tC = func.AddInputParameter(texCoord);
			}
			else if (tC.Type != Types.Float && tC.Type != Types.Float2)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "Coord-input needs to be a Float or a Vector 2 value"));
				return false;
			}

			if (time == null)
			{
				ShaderVariable v = new ShaderVariable(Types.Float4, "global_Data");

				if (shader == effect.VertexShader)
					shader.AddVertexGlobalConstants(v);
				else
					shader.AddPixelGlobalConstants(v);

				time = func.Mask(v, Components.X, Components.None, Components.None, Components.None);
			}
			else if (time.Type != Types.Float)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "Time-input needs to be a Float value"));
				return false;
			}

			// Example: speed (0.5, 0) at time 2 adds (1, 0). When both speeds are 0 the coordinate
			// passes through unchanged.
			if (USpeed != 0 || VSpeed != 0)
				tC = func.Add(tC, func.Multiply(func.CreateFloat2(USpeed, VSpeed), time));

			m_OutputConnector.Tag = tC;
			return true;
		}
		#endregion
	}
}
