/*
 * Emits shader code for the absolute value of one input in a material node graph.
 * UpdateMaterialFragmentNode takes the ShaderVariable that the upstream node left in the Tag of
 * the output connector feeding this input. It asks the ShaderFunction for an abs expression,
 * declares a new variable of that expression's type and appends a line assigning the expression to
 * it. It then publishes that variable through the output connector's Tag for downstream nodes. Any
 * failure adds a MaterialFragmentNodeError and returns false.
 */
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class AbsNode : MaterialFragmentNode
    {
        /// <summary>
        /// Unnamed input; only its first connection is read.
        /// </summary>
        [DataMember] private NodeConnector m_ValueConnector;   
        [DataMember] private NodeConnector m_ResultConnector;

	    public AbsNode()
		    : base("Abs")
	    {
	        m_ValueConnector = new NodeConnector("", ConnectorType.Input);
	        m_ResultConnector = new NodeConnector("", ConnectorType.Output);
	        AddConnector(m_ValueConnector);
            AddConnector(m_ResultConnector);
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader,
                                                        ShaderFunction func)
        {
            m_Errors.Clear();
            ShaderVariable value = null;
            if (m_ValueConnector.Connected)
                value = m_ValueConnector.Connections.First().From.Tag as ShaderVariable;
            // An unconnected input and an upstream Tag that is not a ShaderVariable both end here
            // with the same error.
            if (value == null)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Value-input not connected"));
                return false;
            }

            ShaderVariable resultShaderExpression = null;
            try
            {
                resultShaderExpression = func.Abs(value);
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
