/*
 * Emits shader code for the floor of one input. New nodes and deserialized nodes go through the
 * same two initializers, so both end with one unnamed input and one output connector. Update reads
 * the ShaderVariable from the Tag of the output feeding the input and requests a floor expression
 * from the ShaderFunction. It assigns that expression to a newly declared variable and publishes
 * the variable in the output connector's Tag. Errors go to m_Errors and make the update return
 * false.
 */
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class FloorNode : MaterialFragmentNode
    {
        [DataMember] private NodeConnector m_ValueConnector;   
        [DataMember] private NodeConnector m_ResultConnector;

	    public FloorNode()
		    : base("Floor")
	    {
            InitializeValueTypes(new StreamingContext());
            InitializeReferenceTypes(new StreamingContext());
	    }

        /// <summary>
        /// Runs before members are read during deserialization; this node has no value-type
        /// defaults to set.
        /// </summary>
        [OnDeserializing]
        private void InitializeValueTypes(StreamingContext context)
        {
        }

        /// <summary>
        /// Creates connectors only when the deserialized data lacks them, so stored connectors are
        /// not duplicated.
        /// </summary>
        [OnDeserialized]
        private void InitializeReferenceTypes(StreamingContext context)
        {
            if (m_ValueConnector == null)
            {
                m_ValueConnector = new NodeConnector("", ConnectorType.Input);
                m_ValueConnector.Tag = null;
                AddConnector(m_ValueConnector);
            }

            if (m_ResultConnector == null)
            {
                m_ResultConnector = new NodeConnector("", ConnectorType.Output);
                m_ResultConnector.Tag = null;
                AddConnector(m_ResultConnector);
            }
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader,
                                                        ShaderFunction func)
        {
            m_Errors.Clear();
            ShaderVariable value = null;
            if (m_ValueConnector.Connected)
                value = m_ValueConnector.Connections.First().From.Tag as ShaderVariable;
            // Covers both an unconnected input and an upstream Tag that is not a ShaderVariable.
            if (value == null)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Value-input not connected"));
                return false;
            }

            ShaderVariable resultShaderExpression = null;

            try
            {
                resultShaderExpression = func.Floor(value);
            }
            catch (ShaderGenerateException e)
            {
                resultShaderExpression = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            // The result goes through a declared variable, so downstream nodes reference its name
            // rather than repeating the floor expression.
            var valueIdent = func.DeclareVariable(resultShaderExpression.Type);
            var valueIdentEqualizer = new ShaderVariable(valueIdent.Type, valueIdent.Code, valueIdent.Code);
            func.AddCodeLine(func.Equalize(valueIdentEqualizer, resultShaderExpression).Code);

            m_ResultConnector.Tag = valueIdent;

            return true;
        }
	}
}
