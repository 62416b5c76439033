/*
 * Emits a shader lerp of the X and Y inputs weighted by the Alpha input, and puts the declared
 * result variable on the unnamed output's Tag. All three inputs must be linked to nodes whose Tag
 * holds a ShaderVariable; otherwise an error is recorded and false is returned.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
	[DataContract]
	public class LinearInterpolateNode : MaterialFragmentNode
	{
		[DataMember]
		private NodeConnector m_XConnector;
		
		[DataMember]
		private NodeConnector m_YConnector;
		
		[DataMember]
		private NodeConnector m_AlphaConnector;
		
		[DataMember]
		private NodeConnector m_ResultConnector;
		
		/// <summary>
		/// Connectors are created only here, with no deserialization hooks, so a deserialized
		/// instance relies on the connectors stored in its data.
		/// </summary>
		public LinearInterpolateNode() : base("Lerp")
		{
			m_XConnector = new NodeConnector("X", ConnectorType.Input);
			m_YConnector = new NodeConnector("Y", ConnectorType.Input);
			m_AlphaConnector = new NodeConnector("Alpha", ConnectorType.Input);
			m_ResultConnector = new NodeConnector("", ConnectorType.Output);
			
			AddConnector(m_XConnector);
			AddConnector(m_YConnector);
			AddConnector(m_AlphaConnector);
			AddConnector(m_ResultConnector);
		}

		public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
		{
			m_Errors.Clear();
			
			ShaderVariable i = null;
			ShaderVariable n = null;
			ShaderVariable o = null;
			
			if (m_XConnector.Connected)
				i = m_XConnector.Connections.First().From.Tag as ShaderVariable;
			
			if (m_YConnector.Connected)
				n = m_YConnector.Connections.First().From.Tag as ShaderVariable;
			
			if (m_AlphaConnector.Connected)
				o = m_AlphaConnector.Connections.First().From.Tag as ShaderVariable;
				
			if (i == null)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "X-input not connected"));
				return false;
			}
			
			if (n == null)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "Y-input not connected"));
				return false;
			}
			
			if (o == null)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "Alpha-input not connected"));
				return false;
			}

			ShaderVariable p = null;
			
			// A ShaderGenerateException thrown by func.Lerp becomes a node error with its message
			// instead of propagating.
			try
			{
				p = func.Lerp(i, n, o);
			}
			catch (ShaderGenerateException ex)
			{
				p = null;
				m_Errors.Add(new MaterialFragmentNodeError(this, ex.Message));
				return false;
			}
			
			// The result gets its own variable of the lerp's type, so downstream nodes refer to
			// one name.
			ShaderVariable q = func.DeclareVariable(p.Type);
			ShaderVariable r = new ShaderVariable(q.Type, q.Code, q.Code);
			func.AddCodeLine(func.Equalize(r, p).Code);
			m_ResultConnector.Tag = q;
			return true;
		}
	}
}
