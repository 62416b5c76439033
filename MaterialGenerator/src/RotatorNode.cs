/*
 * Generates shader code that rotates a texture coordinate about (CenterX, CenterY) by an angle of
 * RotateSpeed * time. Coord and Time fall back to texture coordinate set 0 and to the X component
 * of global_Data, resolved and validated as in the panning node. The rotated coordinate is passed
 * downstream through the output connector's Tag. A failed type check records an error, returns
 * false and leaves that Tag null.
 */
using System;
using System.Linq;
using NodeGraph;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
	[DataContract]
	public class RotatorNode : MaterialFragmentNode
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
		public float CenterX
		{
			get;
			set;
		}

		[DataMember]
		public float CenterY
		{
			get;
			set;
		}

		[DataMember]
		public float RotateSpeed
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
		public RotatorNode()
			: base("Rotator")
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
		/// Sets defaults before DataContract deserialization: center (0.5, 0.5), which is the
		/// middle of a 0..1 coordinate range, and a speed of 1.
		/// </summary>
		[OnDeserializing]
		private void Initialize(StreamingContext context)
		{
			CenterX = CenterY = 0.5f;
			RotateSpeed = 1;
		}
		#endregion

		#region Updating
		public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
		{
			// Reset
			m_Errors.Clear();
			// Clearing every Tag first means an early return leaves no stale output for downstream
			// nodes.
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

			// With a RotateSpeed of 0 no rotation code is emitted, and the coordinate passes
			// through unchanged.
			if (RotateSpeed != 0)
			{
				// The angle grows linearly with time. Example: a speed of 1 at time 2 gives 2,
				// which the shader's sine and cosine take as radians.
				ShaderVariable r = func.Multiply(func.CreateFloat(RotateSpeed), time);

				ShaderVariable cosR = func.Cosine(r);
				ShaderVariable sinR = func.Sine(r);

				ShaderVariable ns = func.Negate(sinR);
				// Builds the 2x2 matrix from cos, -sin, sin, cos in that order, which keeps the
				// coordinate's distance from the center unchanged.
				ShaderVariable m = func.CreateMat2x2(cosR, ns, sinR, cosR);

				// The coordinate is shifted so the center sits at the origin, multiplied by the
				// matrix, and shifted back. Without the shifts it would turn around (0, 0) instead
				// of the center.
				tC = func.Add(tC, func.CreateFloat2(-CenterX, -CenterY));
				tC = func.MultiplyMatrix(tC, m);
				tC = func.Add(tC, func.CreateFloat2(CenterX, CenterY));
			}

			m_OutputConnector.Tag = tC;
			return true;
		}
		#endregion
	}
}
