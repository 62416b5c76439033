/*
 * Emits shader code for func.Step applied to the X and Y inputs, in that order, and assigns it to
 * a newly declared temporary that becomes the output connector's Tag. Both inputs are required,
 * and the first missing one ends the update with a single error.
 */
using System;
using System.Runtime.Serialization;
using NodeGraph;
using System.Linq;

namespace MaterialGenerator
{
	[DataContract]
	public class StepNode : MaterialFragmentNode
	{
		#region Variables
		[DataMember]
		private NodeConnector m_XConnector;
		
		[DataMember]
		private NodeConnector m_YConnector;
		
		[DataMember]
		private NodeConnector m_ResultConnector;
		#endregion
		
		public StepNode() : base("Step")
		{
			m_XConnector = new NodeConnector("X", ConnectorType.Input);
			m_YConnector = new NodeConnector("Y", ConnectorType.Input);
			m_ResultConnector = new NodeConnector("", ConnectorType.Output);
			AddConnector(m_XConnector);
			AddConnector(m_YConnector);
			AddConnector(m_ResultConnector);
		}
		
		public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
		{
			m_Errors.Clear();
			
			// gather variables
			ShaderVariable xVar = null;
			ShaderVariable yVar = null;
			// Reads the upstream output Tag directly, so a source without a ShaderVariable counts
			// the same as no connection.
			if(m_XConnector.Connected)
				xVar = m_XConnector.Connections.First().From.Tag as ShaderVariable;
			if(m_YConnector.Connected)
				yVar = m_YConnector.Connections.First().From.Tag as ShaderVariable;

			// check inputs
			if (xVar == null)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "X-input not connected"));
				return false;
			}
			if (yVar == null)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "Y-input not connected"));
				return false;
			}
			
			// calculate
			ShaderVariable outVar = null;
			try
			{
				// Failures while building the expression arrive as ShaderGenerateException and
				// become this node's error.
				outVar = func.Step(xVar, yVar);
			}
			catch(ShaderGenerateException e)
			{
				outVar = null;
				m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
				return false;
			}

			// generate
			var tempVar = func.DeclareVariable(outVar.Type);
			// Wraps the declared temporary's code as the target, so that the Equalize call
			// produces the assignment line for it.
			var tempVar2 = new ShaderVariable(tempVar.Type, tempVar.Code, tempVar.Code);
			var equation = func.Equalize(tempVar2, outVar);
			var code = equation.Code;
			func.AddCodeLine(code);
			
			// done
			m_ResultConnector.Tag = tempVar;
			return true;
		}
	}
}
