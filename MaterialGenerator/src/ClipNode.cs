/*
 * Emits shader code that discards pixels based on the difference Value minus Test, and passes the
 * Value input through unchanged on its output. For GLSL or MSL materials the difference is first
 * stored in a temporary and clipped one component at a time; other targets clip the difference in
 * one statement. A successful update also marks the effect as discarding pixels. Connectors are
 * created by the same hook that runs after deserialization.
 */
using System;
using System.Runtime.Serialization;
using NodeGraph;
using System.Linq;

namespace MaterialGenerator
{
	[DataContract]
	public class ClipNode : MaterialFragmentNode
	{
		[DataMember]
		private NodeConnector m_ValueConnector;
		
		[DataMember]
		private NodeConnector m_TestValueConnector;
		
		[DataMember]
		private NodeConnector m_ResultConnector;

		/// <summary>
		/// The constructor reuses the serialization hooks, since DataContractSerializer does not
		/// run constructors, so both paths build connectors the same way.
		/// </summary>
		public ClipNode() : base("Clip")
		{
			InitializeValueTypes(new StreamingContext());
			InitializeReferenceTypes(new StreamingContext());
		}
		
		[OnDeserializing]
		private void InitializeValueTypes(StreamingContext context)
		{
		}
		
		[OnDeserialized]
		private void InitializeReferenceTypes(StreamingContext context)
		{
			// Each connector is created only when it is null, so deserialized data that lacks one
			// of these members still ends up with a full set of connectors.
			if (m_ValueConnector == null)
			{
				m_ValueConnector = new NodeConnector("Value", ConnectorType.Input);
				AddConnector(m_ValueConnector);
			}
			
			if (m_TestValueConnector == null)
			{
				m_TestValueConnector = new NodeConnector("Test", ConnectorType.Input);
				AddConnector(m_TestValueConnector);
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
            ShaderVariable testVar = null;
			
			if(m_ValueConnector.Connected)
                valueVar = m_ValueConnector.Connections.First().From.Tag as ShaderVariable;
			if(m_TestValueConnector.Connected)
                testVar = m_TestValueConnector.Connections.First().From.Tag as ShaderVariable;
			if (valueVar == null)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "Value-input not connected"));
				return false;
			}
			if (testVar == null)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "Test-input not connected"));
				return false;
			}
			
			try
			{
                // Clipping the difference value − test makes the test input the threshold that the
                // value is compared against.
                var outVar = func.Subtract(valueVar, testVar);

				if(material.IsGLSL || material.IsMSL)
				{
					// for GLSL we need to transfer the vector to a temporary vector due to OpenGL ES 2.0 only supports float clip operations
                    var toClipTempVar = func.DeclareVariable(valueVar.Type, "toClip");
                    var toClipVar = new ShaderVariable(toClipTempVar.Type, toClipTempVar.Code);
					func.AddCodeLine(func.Equalize(toClipVar, outVar).Code);
					
					string code;
					// Example: a float3 gives three clip lines, on x, y and z. Each branch adds
					// all but its last line itself, and the last line is added after the branches.
					// Any dimension other than 1, 2 or 3 takes the four-component branch.
					int dimensions = func.GetVectorDimension(toClipTempVar);
					if(dimensions == 1)
					{
						code = func.Clip(toClipTempVar).Code;
					}
					else if(dimensions == 2)
					{
						code = func.Clip(func.Mask(toClipTempVar, Components.X)).Code;
						func.AddCodeLine(code);
						code = func.Clip(func.Mask(toClipTempVar, Components.Y)).Code;
					}
					else if(dimensions == 3)
					{
						code = func.Clip(func.Mask(toClipTempVar, Components.X)).Code;
						func.AddCodeLine(code);
						code = func.Clip(func.Mask(toClipTempVar, Components.Y)).Code;
						func.AddCodeLine(code);
						code = func.Clip(func.Mask(toClipTempVar, Components.Z)).Code;
					}
					else
					{
						code = func.Clip(func.Mask(toClipTempVar, Components.X)).Code;
						func.AddCodeLine(code);
						code = func.Clip(func.Mask(toClipTempVar, Components.Y)).Code;
						func.AddCodeLine(code);
						code = func.Clip(func.Mask(toClipTempVar, Components.Z)).Code;
						func.AddCodeLine(code);
						code = func.Clip(func.Mask(toClipTempVar, Components.W)).Code;
					}

					func.AddCodeLine(code);
				}
				else
				{
					func.AddCodeLine(func.Clip(outVar).Code);
				}

				// This is set only once clip code has been emitted; the error returns above leave
				// the effect flag unchanged.
				effect.IsDiscardingPixels = true;
			}
			catch(ShaderGenerateException e)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
				return false;
			}

			// done
			m_ResultConnector.Tag = valueVar;
			return true;
		}
	}
}
