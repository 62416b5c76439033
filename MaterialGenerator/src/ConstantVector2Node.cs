/*
 * Supplies a two-component float constant, inlined as a float2 literal or, when the node is a
 * parameter, declared as a global float2 variable with its X and Y registered as an effect
 * parameter. The constructor applies the pre-load defaults and then creates the output connector;
 * after loading only OriginalName is set, so the connector comes from the serialized field.
 */
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
	[DataContract]
	public class ConstantVector2Node : MaterialFragmentParameterNode
	{
		#region Private

		private float m_X;
		private float m_Y;
		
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

		[DataMember]
		public float Y
		{
			get { return (m_Y); }
			set
			{
				m_Y = value;
				RefreshName();
			}
		}

		#endregion
		#region Public Methods

		public ConstantVector2Node()
			: base("Constant Vector 2")
		{
			Initialize(default(StreamingContext));

			m_OutputConnector = new NodeConnector("", ConnectorType.Output);
			AddConnector(m_OutputConnector);
		}

		#endregion
		#region Protected Methods

		override protected void RefreshName()
		{
			// Only DisplayName labels this node; e.g. DisplayName "UV" with X 1 and Y 2 gives "UV
			// = 1, 2".
			string LabelName = (string.IsNullOrEmpty(DisplayName) ? "" : DisplayName + " = ");
			Name = LabelName + m_X.ToString() + ", " + m_Y.ToString();
		}

		#endregion

		#region Event Handlers

		[OnDeserializing]
		private void Initialize(StreamingContext context)
		{
			// The chained assignment goes through both setters, so RefreshName runs twice.
			X = Y = 0.0f;
			GroupName = "";
		}

		[OnDeserialized()]
		private void InitializeSecondStage(StreamingContext context)
		{
			OriginalName = "Constant Vector 2";
		}

		override public bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
		{
			m_Errors.Clear();

			if (!base.UpdateMaterialFragmentNode(material, effect, shader, func))
			{
				return false;
			}

			m_OutputConnector.Tag = null;

			if (Parameter)
			{
				ShaderVariable Variable;

				// The variable is named "Vector2Parameter_" plus ParameterName.
				shader.AddGlobalVariable(Types.Float2, "Vector2Parameter_" + ParameterName, out Variable);
				MaterialVector2Parameter vectorParam = new MaterialVector2Parameter(ParameterName, Variable.VariableName, GroupName, m_X, m_Y);
				effect.AddParameter(ref vectorParam);
				m_OutputConnector.Tag = Variable;
				return true;
			}

			m_OutputConnector.Tag = func.CreateFloat2(m_X, m_Y);
			return true;
		}

		#endregion
	}
}
