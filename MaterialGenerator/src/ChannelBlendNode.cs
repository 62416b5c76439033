/*
 * Builds shader code that weights up to four colour inputs by the matching channel of a mask and
 * sums them: R col by mask.x, G col by mask.y, B col by mask.z and A col by mask.w.
 * UpdateMaterialFragmentNode copies each upstream output variable onto its input connector's Tag
 * and requires the mask. It then folds in the products of the connected colour inputs and assigns
 * the sum to a newly declared temporary, which becomes the output connector's Tag for downstream
 * nodes.
 */
using System;
using System.Runtime.Serialization;
using NodeGraph;
using System.Linq;

namespace MaterialGenerator
{
	/// <summary>
	/// MaterialFragmentNode that blends R, G, B or A channels on input
	/// </summary>
	[DataContract]
	public class ChannelBlendNode : MaterialFragmentNode
	{
		#region Variables
		[DataMember]
		private NodeConnector m_MaskConnector;

		[DataMember]
		private NodeConnector m_RColConnector;

		[DataMember]
		private NodeConnector m_GColConnector;

		[DataMember]
		private NodeConnector m_BColConnector;

		[DataMember]
		private NodeConnector m_AColConnector;

		[DataMember]
		private NodeConnector m_ResultConnector;
		#endregion
		
		public ChannelBlendNode() : base("Channel Blend")
		{
			m_MaskConnector = new NodeConnector("Mask", ConnectorType.Input);
			m_MaskConnector.Tag = null;
			m_RColConnector = new NodeConnector("R col", ConnectorType.Input);
			m_RColConnector.Tag = null;
			m_GColConnector = new NodeConnector("G col", ConnectorType.Input);
			m_GColConnector.Tag = null;
			m_BColConnector = new NodeConnector("B col", ConnectorType.Input);
			m_BColConnector.Tag = null;
			m_AColConnector = new NodeConnector("A col", ConnectorType.Input);
			m_AColConnector.Tag = null;
			m_ResultConnector = new NodeConnector("", ConnectorType.Output);
			m_ResultConnector.Tag = null;
			AddConnector(m_MaskConnector);
			AddConnector(m_RColConnector);
			AddConnector(m_GColConnector);
			AddConnector(m_BColConnector);
			AddConnector(m_AColConnector);
			AddConnector(m_ResultConnector);
		}
		
		public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
		{
			// The result is cleared first so that any failed return below leaves downstream nodes
			// with no variable, rather than one from an earlier update.
			m_ResultConnector.Tag = null;
			m_Errors.Clear();
			
			// gather variables
			foreach (var connector in Inputs)
			{
				// Only the first connection is read. An unconnected input gets a null Tag so that
				// a variable from an earlier update is not reused.
				if (connector.Connected)
					connector.Tag = connector.Connections.ElementAt(0).From.Tag;
				else
                    connector.Tag = null;
			}
			var maskVar = m_MaskConnector.Tag as ShaderVariable;

			// check inputs
			if (maskVar == null)
				m_Errors.Add(new MaterialFragmentNodeError(this, "Mask-input not connected"));
			if (maskVar == null)
				return false;
			
			// calculate
			ShaderVariable outVar = null;
			try
			{
				ShaderVariable colVarTemp = null;

				var rVar = m_RColConnector.Tag as ShaderVariable;
				var gVar = m_GColConnector.Tag as ShaderVariable;
				var bVar = m_BColConnector.Tag as ShaderVariable;
				var aVar = m_AColConnector.Tag as ShaderVariable;

				// outVar starts null and each connected channel is added in turn, so unconnected
				// colours simply drop out. Example: mask (1, 0, 0.5, 0) with R and B connected
				// gives R*1 + B*0.5.
				if(rVar != null)
				{
					colVarTemp = func.Multiply(rVar, func.Mask(maskVar, Components.X));
					outVar = AccumulateNode.Accumulate(func, AccumulateMode.Add, outVar, colVarTemp);
				}
				if(gVar != null)
				{
					colVarTemp = func.Multiply(gVar, func.Mask(maskVar, Components.Y));
					outVar = AccumulateNode.Accumulate(func, AccumulateMode.Add, outVar, colVarTemp);
				}
				if(bVar != null)
				{
					colVarTemp = func.Multiply(bVar, func.Mask(maskVar, Components.Z));
                    outVar = AccumulateNode.Accumulate(func, AccumulateMode.Add, outVar, colVarTemp);
				}
				if(aVar != null)
				{
					colVarTemp = func.Multiply(aVar, func.Mask(maskVar, Components.W));
                    outVar = AccumulateNode.Accumulate(func, AccumulateMode.Add, outVar, colVarTemp);
				}
			}
			catch (ShaderGenerateException e)
			{
				outVar = null;
				m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
				return false;
			}

			// outVar is still null here when none of the four colour inputs carried a
			// ShaderVariable.
			if (outVar == null)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "No col-input connected"));
				return false;
			}

			// generate
			var tempVar = func.DeclareVariable(outVar.Type);
			// The sum is assigned to a declared temporary, and that temporary, not the expression,
			// is what the output connector hands downstream.
			var equation = func.Equalize(new ShaderVariable(tempVar.Type, tempVar.Code, tempVar.Code), outVar);
			var code = equation.Code;
			func.AddCodeLine(code);
			
			// done
			m_ResultConnector.Tag = tempVar;
			return true;
		}
	}
}
