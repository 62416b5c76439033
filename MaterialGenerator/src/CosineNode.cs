/*
 * Emits shader code for the cosine of an input. The result can be remapped from [-1, 1] to a range
 * set by the Min and Max inputs or by the Minimum and Maximum properties. Construction and
 * data-contract deserialization share the same initializers. On update, the Value input is
 * required, and any connected Min or Max must match its type. Either the plain cosine or the
 * remapped expression is assigned to a newly declared variable, whose ShaderVariable is published
 * on the output connector's Tag.
 */
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class CosineNode : MaterialFragmentNode
    {
        [DataMember] private NodeConnector m_ValueConnector;
        [DataMember] private NodeConnector m_MinConnector;
        [DataMember] private NodeConnector m_MaxConnector;
        [DataMember] private NodeConnector m_ResultConnector;
        /// <summary>
        /// Lower bound of the output range when the Min input is unconnected; defaults to -1.
        /// </summary>
        [DataMember] public float Minimum { get; set; }
	    /// <summary>
	    /// Upper bound of the output range when the Max input is unconnected; defaults to 1.
	    /// </summary>
	    [DataMember] public float Maximum { get; set; }

	    public CosineNode()
		    : base("Cosine")
	    {
            InitializeValueTypes(new StreamingContext());
            InitializeReferenceTypes(new StreamingContext());
	    }

        /// <summary>
        /// Sets the range defaults before members are read, since DataContractSerializer does not
        /// call the constructor; stored values then overwrite them.
        /// </summary>
        [OnDeserializing]
        private void InitializeValueTypes(StreamingContext context)
        {
            Minimum = -1.0f;
            Maximum = 1.0f;
        }

        [OnDeserialized]
        private void InitializeReferenceTypes(StreamingContext context)
        {
            if (m_ValueConnector == null)
            {
                m_ValueConnector = new NodeConnector("", ConnectorType.Input);
                AddConnector(m_ValueConnector);
            }
            // Runs on every initialization, so a connector read back from stored data is also
            // given this name.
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

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader,
                                                        ShaderFunction func)
        {
            m_Errors.Clear();
            ShaderVariable value = null;
            ShaderVariable min = null;
            ShaderVariable max = null;
            if (m_ValueConnector.Connected)
                value = m_ValueConnector.Connections.First().From.Tag as ShaderVariable;
            if (m_MinConnector.Connected)
                min = m_MinConnector.Connections.First().From.Tag as ShaderVariable;
            if (m_MaxConnector.Connected)
                max = m_MaxConnector.Connections.First().From.Tag as ShaderVariable;

            if (value == null)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Value-input not connected"));
                return false;
            }

            // Only connected bounds are type-checked; the float constants built from Minimum and
            // Maximum are not compared with the value's type.
            if (min != null && (value.Type != min.Type))
            {
                m_Errors.Add(new MaterialFragmentNodeError(this,
                                                           "Min-input type is not compatible with Value-input type (" +
                                                           value.Type + ")"));
                return false;
            }

            if (max != null && (value.Type != max.Type))
            {
                m_Errors.Add(new MaterialFragmentNodeError(this,
                                                           "Max-input type is not compatible with Value-input type (" +
                                                           value.Type + ")"));
                return false;
            }

            ShaderVariable resultShaderExpression = null;
            try
            {
                // A connected input takes precedence over the matching property.
                var minExpr = min != null ? min : func.CreateFloat(Minimum);
                var maxExpr = max != null ? max : func.CreateFloat(Maximum);

                // The remap is skipped only when neither bound is connected and both properties
                // hold their defaults, because mapping onto [-1, 1] would reproduce the cosine
                // itself.
                if (min != null || max != null || Minimum != -1.0f || Maximum != 1.0f)
                {
                    // cos * 0.5 + 0.5 moves the cosine into [0, 1]; the next two steps scale by
                    // (max - min) and add min. With Minimum 0 and Maximum 2, a cosine of 1 gives 1
                    // * 2 + 0 = 2, and a cosine of -1 gives 0.
                    resultShaderExpression = func.Add(func.Multiply(func.Cosine(value), func.CreateFloat(0.5f)), func.CreateFloat(0.5f));
                    resultShaderExpression = func.Multiply(resultShaderExpression, func.Subtract(maxExpr, minExpr));
                    resultShaderExpression = func.Add(resultShaderExpression, minExpr);
                }
                else
                    resultShaderExpression = func.Cosine(value);
            }
            catch (ShaderGenerateException e)
            {
                resultShaderExpression = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            var valueIdent = func.DeclareVariable(resultShaderExpression.Type);
            var valueIdentEqualizer = new ShaderVariable(valueIdent.Type, valueIdent.Code, valueIdent.Code);
            func.AddCodeLine(func.Equalize(valueIdentEqualizer, resultShaderExpression).Code);

            m_ResultConnector.Tag = valueIdent;

            return true;
        }
	}
}
