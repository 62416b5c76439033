/*
 * Emits shader code for the square root of the Value input and assigns it to a newly declared
 * temporary, which is set as the output connector's Tag. On a missing input or a
 * ShaderGenerateException, the node records an error, returns false and leaves the output Tag
 * null.
 */
using System;
using System.Runtime.Serialization;
using NodeGraph;
using System.Linq;

namespace MaterialGenerator
{
	[DataContract]
	public class SquareRootNode : MaterialFragmentNode
	{
		#region Variables
		[DataMember]
		private NodeConnector m_ValueConnector;
		
		[DataMember]
		private NodeConnector m_ResultConnector;
		#endregion
		
		public SquareRootNode() : base("Square Root")
		{
			m_ValueConnector = new NodeConnector("Value", ConnectorType.Input);
			m_ValueConnector.Tag = null;
			m_ResultConnector = new NodeConnector("", ConnectorType.Output);
			m_ResultConnector.Tag = null;
			AddConnector(m_ValueConnector);
			AddConnector(m_ResultConnector);
		}
		
		public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
		{
			// Cleared before any check so that every failed return leaves the output empty.
			m_ResultConnector.Tag = null;
			m_Errors.Clear();
			
			// gather variables
			foreach (var connector in Inputs)
			{
				// Only the first connection is used. Unconnected inputs get a null Tag so that
				// nothing stale remains from an earlier update.
				if (connector.Connected)
					connector.Tag = connector.Connections.ElementAt(0).From.Tag;
				else
                    connector.Tag = null;
			}
			var valueVar = m_ValueConnector.Tag as ShaderVariable;

			// check inputs
			if (valueVar == null)
				m_Errors.Add(new MaterialFragmentNodeError(this, "Value-input not connected"));
			if (valueVar == null)
				return false;
			
			// calculate
			ShaderVariable outVar = null;
			try
			{
				// Any ShaderGenerateException here is turned into a node error.
				outVar = func.SquareRoot(valueVar);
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
