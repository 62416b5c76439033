/*
 * Generates shader code that picks one cell of a sprite-sheet grid of UCount by VCount frames from
 * time and an optional random offset, and remaps the incoming coordinate into that cell.
 * Connectors are created once, either in the constructor or after deserialization, and property
 * defaults are set before deserialization fills in stored members. UpdateMaterialFragmentNode
 * reads the connected inputs and appends declarations and assignments to the shader function. It
 * publishes the final declared variable through the output connector's Tag. Invalid input records
 * an error and leaves that Tag null.
 */
using System;
using System.Linq;
using NodeGraph;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
	[DataContract]
	public class FlipBookNode : MaterialFragmentNode
	{
		#region Input connectors
		[DataMember]
		private NodeConnector m_CoordInputConnector;

		[DataMember]
		private NodeConnector m_TimeInputConnector;

		[DataMember]
		private NodeConnector m_RandomInputConnector;
		#endregion

		#region Output connector
		[DataMember]
		private NodeConnector m_OutputConnector;
		#endregion

		#region Node properties
		[DataMember]
		public uint InitialFrame
		{
			get;
			set;
		}

		[DataMember]
		public uint UCount
		{
			get;
			set;
		}

		[DataMember]
		public uint VCount
		{
			get;
			set;
		}

		[DataMember]
		public uint FrameRate
		{
			get;
			set;
		}
		#endregion

		#region Optional connectors
		[DataMember]
		private NodeConnector m_UCountConnector;
		[DataMember]
		private NodeConnector m_VCountConnector;
		#endregion

		#region Constructor
		/// <summary>
		/// Runs both initializers with an empty context, so a new node and a deserialized one get
		/// the same defaults and the same connector set.
		/// </summary>
		public FlipBookNode()
			: base("FlipBook")
		{
			InitializeValueTypes(new StreamingContext());
			InitializeReferenceTypes(new StreamingContext());
		}

		/// <summary>
		/// DataContract deserialization skips the constructor, so this sets defaults before members
		/// are read. Members missing from stored data keep these values.
		/// </summary>
		[OnDeserializing]
		private void InitializeValueTypes(StreamingContext context)
		{
			InitialFrame = 0;

			UCount = VCount = 1;

			FrameRate = 24;
		}

		/// <summary>
		/// Creates any connector that stored data lacked. In the constructor every field is still
		/// null, so all six connectors are created and added in this order.
		/// </summary>
		[OnDeserialized]
		private void InitializeReferenceTypes(StreamingContext context)
		{
			// Input connectors
			if (m_CoordInputConnector == null)
			{
				m_CoordInputConnector = new NodeConnector("Coord", ConnectorType.Input);
				m_CoordInputConnector.Tag = null;
				this.AddConnector(m_CoordInputConnector);
			}

			if (m_TimeInputConnector == null)
			{
				m_TimeInputConnector = new NodeConnector("Time", ConnectorType.Input);
				m_TimeInputConnector.Tag = null;
				this.AddConnector(m_TimeInputConnector);
			}

			if (m_RandomInputConnector == null)
			{
				m_RandomInputConnector = new NodeConnector("Random", ConnectorType.Input);
				m_RandomInputConnector.Tag = null;
				this.AddConnector(m_RandomInputConnector);
			}

			if (m_UCountConnector == null)
			{
				m_UCountConnector = new NodeConnector("U Count", ConnectorType.Input);
				m_UCountConnector.Tag = null;
				this.AddConnector(m_UCountConnector);
			}

			if (m_VCountConnector == null)
			{
				m_VCountConnector = new NodeConnector("V Count", ConnectorType.Input);
				m_VCountConnector.Tag = null;
				this.AddConnector(m_VCountConnector);
			}


			// Output connectors
			if (m_OutputConnector == null)
			{
				m_OutputConnector = new NodeConnector("", ConnectorType.Output);
				m_OutputConnector.Tag = null;
				this.AddConnector(m_OutputConnector);
			}
		}
		#endregion

		#region Updating
		/// <summary>
		/// Returns false and records an error when Coord is missing or invalid, or when a
		/// ShaderGenerateException is thrown. The output Tag was cleared first, so it then stays
		/// null.
		/// </summary>
		public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
		{
			// Reset
			m_Errors.Clear();
			m_OutputConnector.Tag = null;

			ShaderVariable coord = null;
			if (m_CoordInputConnector.Connected)
				coord = m_CoordInputConnector.Connections.First().From.Tag as ShaderVariable;


			if (coord == null)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "Coord-input not connected"));
				return false;
			}

			if (coord.Type != Types.Float && coord.Type != Types.Float2)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "Coord-input needs to be a float or a float2 value"));
				return false;
			}

			func.AddCommentLine("Flipbook");

			ShaderVariable outputVariable = null;

			try
			{
				ShaderVariable timeInput = m_TimeInputConnector.Connected ? m_TimeInputConnector.Connections.First().From.Tag as ShaderVariable : null;
				ShaderVariable randomInput = m_RandomInputConnector.Connected ? m_RandomInputConnector.Connections.First().From.Tag as ShaderVariable : null;

				// A connected U or V Count value replaces the property. The property value is only
				// the fallback when nothing is connected or the source has no variable.
				ShaderVariable uCountInput = GetConnectionOrDefault(m_UCountConnector, func.CreateFloat(UCount), "UCount-input needs to be a float", func);
				ShaderVariable vCountInput = GetConnectionOrDefault(m_VCountConnector, func.CreateFloat(VCount), "VCount-input needs to be a float", func);
				ShaderVariable totalFrames = func.Multiply(uCountInput, vCountInput);

				// Without a Time input, the X component of the global_Data constant is used,
				// registered on the vertex or pixel stage to match the shader being built.
				if (timeInput == null)
				{
					ShaderVariable time = new ShaderVariable(Types.Float4, "global_Data");

					if (shader == effect.VertexShader)
						shader.AddVertexGlobalConstants(time);
					else
						shader.AddPixelGlobalConstants(time);

					timeInput = func.Mask(time, Components.X, Components.None, Components.None, Components.None);
				}
				else if (timeInput.Type != Types.Float)
					throw new ShaderGenerateException("Time-input needs to be a float");

				if (randomInput != null && randomInput.Type != Types.Float)
					throw new ShaderGenerateException("Random-input needs to be a float");

				// The start frame is InitialFrame. When a Random input exists and the grid is
				// usable, it becomes fmod(random * FrameRate + InitialFrame, totalFrames), so
				// separate instances can start on different frames.
				ShaderVariable frame = null;
				if (randomInput == null || ((UCount == 0 && !m_UCountConnector.Connected) || (VCount == 0 && !m_VCountConnector.Connected) || FrameRate == 0))
					frame = func.CreateFloat(InitialFrame);
				else
				{
					ShaderVariable f = func.FMod(func.Mad(randomInput, func.CreateFloat(FrameRate), func.CreateFloat(InitialFrame)), totalFrames);

					frame = func.DeclareVariable(f.Type);
					// Wraps the declared name as an assignment target, so Equalize's code line
					// stores f into the new variable. The same pattern is used for each
					// intermediate below.
					ShaderVariable v = new ShaderVariable(frame.Type, frame.Code, frame.Code);
					func.AddCodeLine(func.Equalize(v, f).Code);
				}

				// An unconnected count of 0, or a FrameRate of 0, skips the remap. The output then
				// falls back to coord unchanged.
				if ((UCount != 0 || m_UCountConnector.Connected) && (VCount != 0 || m_VCountConnector.Connected) && FrameRate != 0)
				{
					ShaderVariable frameRate = func.CreateFloat(FrameRate);

					// Get the current frame
					ShaderVariable a = func.Trunc(func.FMod(func.Mad(timeInput, frameRate, frame), totalFrames));
					ShaderVariable a_dec = func.DeclareVariable(a.Type);
					ShaderVariable a_v = new ShaderVariable(a_dec.Type, a_dec.Code, a_dec.Code);
					func.AddCodeLine(func.Equalize(a_v, a).Code);

					// Get the current U frame
					ShaderVariable u = func.Trunc(func.Divide(a_dec, uCountInput));
					ShaderVariable u_dec = func.DeclareVariable(u.Type);
					ShaderVariable u_v = new ShaderVariable(u_dec.Type, u_dec.Code, u_dec.Code);
					func.AddCodeLine(func.Equalize(u_v, u).Code);

					// Get the current V frame
					ShaderVariable v = func.Mad(uCountInput, func.Negate(u_dec), a_dec);
					ShaderVariable v_dec = func.DeclareVariable(v.Type);
					ShaderVariable v_v = new ShaderVariable(v_dec.Type, v_dec.Code, v_dec.Code);
					func.AddCodeLine(func.Equalize(v_v, v).Code);

					// Final scale = 1/(UCount, VCount)
					ShaderVariable c = func.Rcp(func.CreateVec2FromScalarAndScalar(uCountInput, vCountInput));

					ShaderVariable c_dec = func.DeclareVariable(c.Type);
					ShaderVariable c_v = new ShaderVariable(c_dec.Type, c_dec.Code, c_dec.Code);
					func.AddCodeLine(func.Equalize(c_v, c).Code);

					// UV = Coord * Scale + Scale * (V, U)
					ShaderVariable d = func.Multiply(c_dec, func.CreateVec2FromScalarAndScalar(v_dec, u_dec));
					ShaderVariable d_dec = func.DeclareVariable(d.Type);
					ShaderVariable d_v = new ShaderVariable(d_dec.Type, d_dec.Code, d_dec.Code);
					func.AddCodeLine(func.Equalize(d_v, d).Code);

					outputVariable = func.Mad(coord, c_dec, d_dec);
				}
			}
			catch (ShaderGenerateException exception)
			{
				outputVariable = null;
				m_Errors.Add(new MaterialFragmentNodeError(this, exception.Message));
				return false;
			}

			// Reached with a null output only when the grid or rate check above failed.
			if (outputVariable == null)
				outputVariable = coord;

			// The result is always copied into a fresh declared variable, so downstream nodes
			// reference a single name.
			ShaderVariable out_dec = func.DeclareVariable(outputVariable.Type);
			ShaderVariable out_v = new ShaderVariable(out_dec.Type, out_dec.Code, out_dec.Code);
			func.AddCodeLine(func.Equalize(out_v, outputVariable).Code);

			m_OutputConnector.Tag = out_dec;
			return true;
		}

		/// <summary>
		/// Uses the connected variable if there is one, otherwise defaultValue. Throws with
		/// errorMessage when GetResultType of the pair is Void, or when a Float default is paired
		/// with an input that does not resolve to Float.
		/// </summary>
		private ShaderVariable GetConnectionOrDefault(NodeConnector connector, ShaderVariable defaultValue, string errorMessage, ShaderFunction func)
		{
			ShaderVariable input = null;
			if (connector.Connected)
				input = connector.Connections.First().From.Tag as ShaderVariable;

			if (input == null)
				input = defaultValue;

			var inputType = func.GetResultType(input, defaultValue);
			if (inputType == Types.Void || (defaultValue.Type == Types.Float && inputType != Types.Float))
				throw new ShaderGenerateException(errorMessage);

			return input;
		}
		#endregion
	}
}
