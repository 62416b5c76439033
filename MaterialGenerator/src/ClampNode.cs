/*
 * Emits shader code that clamps the Value input between the Min and Max inputs.
 * UpdateMaterialFragmentNode reads the first upstream variable of each input and stops at the
 * first missing one with a single error. It then asks func to build the clamp expression and
 * assigns it to a newly declared temporary, which becomes the output connector's Tag.
 */
using System;
using System.Runtime.Serialization;
using NodeGraph;
using System.Linq;

namespace MaterialGenerator
{
	[DataContract]
	public class ClampNode : MaterialFragmentNode
	{
		#region Variables
		[DataMember]
		private NodeConnector m_ValueConnector;
		
		[DataMember]
		private NodeConnector m_MinConnector;
		
		[DataMember]
		private NodeConnector m_MaxConnector;
		
		[DataMember]
		private NodeConnector m_ResultConnector;
		#endregion
		
		public ClampNode() : base("Clamp")
		{
			m_ValueConnector = new NodeConnector("Value", ConnectorType.Input);
			m_MinConnector = new NodeConnector("Min", ConnectorType.Input);
			m_MaxConnector = new NodeConnector("Max", ConnectorType.Input);
			m_ResultConnector = new NodeConnector("", ConnectorType.Output);
			AddConnector(m_ValueConnector);
			AddConnector(m_MinConnector);
			AddConnector(m_MaxConnector);
			AddConnector(m_ResultConnector);
		}
		
		public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
		{
			m_Errors.Clear();

            ShaderVariable valueVar = null;
            ShaderVariable minVar = null;
            ShaderVariable maxVar = null;
			// Reads the upstream output's Tag directly instead of copying it onto the input
			// connector. A connection whose source carries no ShaderVariable yields null, just
			// like an unconnected input.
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
			// The checks run Value, then Min, then Max, and return at the first failure, so only
			// one missing-input error is reported at a time.
			if (minVar == null)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "Min-input not connected"));
				return false;
			}
			if (maxVar == null)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "Max-input not connected"));
				return false;
			}
			
			// calculate
			ShaderVariable outVar = null;
			try
			{
                // Any ShaderGenerateException from building the expression becomes this node's
                // error message, and the node reports failure.
                outVar = func.Clamp(valueVar, minVar, maxVar);
			}
			catch(ShaderGenerateException e)
			{
                outVar = null;
				m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
				return false;
			}

			// generate
			var tempVar = func.DeclareVariable(outVar.Type);
			var equation = func.Equalize(new ShaderVariable(tempVar.Type, tempVar.Code, tempVar.Code), outVar);
			var code = equation.Code;
			func.AddCodeLine(code);
			
			// done
			m_ResultConnector.Tag = tempVar;
			return true;
		}
	}
}
