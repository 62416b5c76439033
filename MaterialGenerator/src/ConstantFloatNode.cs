/*
 * Supplies one float constant to generated shader code, either inlined as a literal or, when the
 * node is a parameter, as a global shader variable whose starting value is registered on the
 * effect. The serialization callbacks also serve as constructor setup, so new and loaded nodes
 * share the same defaults and a single output connector.
 */
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
	[DataContract]
	public class ConstantFloatNode : MaterialFragmentParameterNode
	{
		#region Private
		private float m_X;

		[DataMember]
		private NodeConnector m_OutputConnector;
		#endregion

		#region Public Properties
		[DataMember]
		public float X
		{
			get { return (m_X); }
			set
			{
				m_X = value;
				RefreshName();
			}
		}
		#endregion

		#region Public Methods
		public ConstantFloatNode()
			: base("Constant Float")
		{
			InitializeValueTypes(default(StreamingContext));
			InitializeReferenceTypes(default(StreamingContext));
		}
		#endregion

		#region Protected Methods
		override protected void RefreshName()
		{
			// A parameter name wins over a non-blank display name; e.g. parameter "Gloss" with X
			// 0.5 gives "Gloss = 0.5", and with no names it is just "0.5".
			string LabelName = (Parameter && !string.IsNullOrEmpty(ParameterName) ? ParameterName + " = " : (string.IsNullOrWhiteSpace(DisplayName) ? "" : DisplayName + " = "));
			Name = LabelName + m_X.ToString();
		}
		#endregion

		#region Event Handlers

		[OnDeserializing]
		private void InitializeValueTypes(StreamingContext context)
		{
			X = 0.0f;
			GroupName = "";
		}

		[OnDeserialized()]
		private void InitializeReferenceTypes(StreamingContext context)
		{
			// A connector read from the data is reused, so it is never added twice.
			if (m_OutputConnector == null)
			{
				m_OutputConnector = new NodeConnector("", ConnectorType.Output);
				m_OutputConnector.Tag = null;
                AddConnector(m_OutputConnector);
			}

			OriginalName = "Constant Float";
		}

		override public bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
		{
			m_Errors.Clear();

			if (!base.UpdateMaterialFragmentNode(material, effect, shader, func))
			{
				return false;
			}

			if (Parameter)
			{
				ShaderVariable Variable;

				// The variable is named "FloatParameter_" plus ParameterName, and the connector
				// Tag carries it instead of a literal.
				shader.AddGlobalVariable(Types.Float, "FloatParameter_" + ParameterName, out Variable);

				MaterialScalarParameter scalarParam = new MaterialScalarParameter(ParameterName, Variable.VariableName, GroupName, m_X);
				effect.AddParameter(ref scalarParam);
				m_OutputConnector.Tag = Variable;
			}
			else
			{
				m_OutputConnector.Tag = func.CreateFloat(m_X);
			}

			return (true);
		}
		#endregion
	}
}
