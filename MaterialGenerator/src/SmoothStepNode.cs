/*
 * Emits shader code for a smoothstep of the Value input between a lower and an upper bound. Each
 * bound comes from its connector when connected, otherwise from the serialized Minimum or Maximum
 * property turned into a float constant. The result is assigned to a newly declared temporary that
 * becomes the output connector's Tag.
 */
using System;
using System.Runtime.Serialization;
using NodeGraph;
using System.Linq;

namespace MaterialGenerator
{
	[DataContract]
	public class SmoothStepNode : MaterialFragmentNode
	{
		#region Properties
		/// <summary>
		/// Fallback lower bound, used only while the Min connector supplies no ShaderVariable; it
		/// defaults to 0.4.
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
		#endregion
		
		[DataMember]
		private NodeConnector m_ValueConnector;
		
		[DataMember]
		private NodeConnector m_MinConnector;
		
		[DataMember]
		private NodeConnector m_MaxConnector;
		
		[DataMember]
		private NodeConnector m_ResultConnector;

		public SmoothStepNode() : base("SmoothStep")
		{
			InitializeValueTypes(new StreamingContext());
			InitializeReferenceTypes(new StreamingContext());
		}
		
		/// <summary>
		/// Runs before member values are read, so data without Minimum or Maximum keeps the 0.4 and
		/// 0.6 defaults instead of zero.
		/// </summary>
		[OnDeserializing]
		private void InitializeValueTypes(StreamingContext context)
		{
			Minimum = 0.4f;
			Maximum = 0.6f;
		}
		
		[OnDeserialized]
		private void InitializeReferenceTypes(StreamingContext context)
		{
			if (m_ValueConnector == null)
			{
				m_ValueConnector = new NodeConnector("", ConnectorType.Input);
				AddConnector(m_ValueConnector);
			}
			// Assigned on every run, so a Value connector restored from data always carries the
			// name "Value", whatever name it was saved with.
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
			// Only Value is required; missing bounds fall back to the properties below.
			if (valueVar == null)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "Value-input not connected"));
				return false;
			}

			// calculate
			ShaderVariable ssVar = null;

			try
			{
				// Example: with only Value connected and default properties, the bounds become the
				// float constants 0.4 and 0.6.
				var tempMinVar = minVar != null ? minVar : func.CreateFloat(Minimum);
				var tempMaxVar = maxVar != null ? maxVar : func.CreateFloat(Maximum);
				ssVar = func.SmoothStep(valueVar, tempMinVar, tempMaxVar);
			}
			catch(ShaderGenerateException e)
			{
				ssVar = null;
				m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
				return false;
			}

			// code
			var ssTempVar = func.DeclareVariable(ssVar.Type);
			var ssTempVar2 = new ShaderVariable(ssTempVar.Type, ssTempVar.Code, ssTempVar.Code);
			func.AddCodeLine(func.Equalize(ssTempVar2, ssVar).Code);

			// done
			m_ResultConnector.Tag = ssTempVar;
			return true;
		}
	}
}
