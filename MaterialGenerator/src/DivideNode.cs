/*
 * Emits shader code dividing input X by input Y. On update, each input's upstream Tag is copied
 * onto the input connector, and X and Y are read from those copies. The quotient from the
 * ShaderFunction is assigned to a newly declared variable, and that variable becomes the output
 * connector's Tag for downstream nodes. Missing inputs or a ShaderGenerateException add errors to
 * m_Errors and make the update return false.
 */
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class DivideNode : MaterialFragmentNode
    {
        [DataMember] private NodeConnector m_XConnector;
        [DataMember] private NodeConnector m_YConnector;
        [DataMember] private NodeConnector m_ResultConnector;

	    public DivideNode()
		    : base("Divide")
	    {
            m_XConnector = new NodeConnector("X", ConnectorType.Input);
            m_YConnector = new NodeConnector("Y", ConnectorType.Input);
            m_ResultConnector = new NodeConnector("", ConnectorType.Output);
            AddConnector(m_XConnector);
            AddConnector(m_YConnector);
            AddConnector(m_ResultConnector);
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader,
                                                        ShaderFunction func)
        {
            m_ResultConnector.Tag = null;
            m_Errors.Clear();
            // Unconnected inputs get a null Tag, so a value from an earlier connection is not
            // reused.
            foreach (var c in Inputs)
            {
                if (c.Connected)
                    c.Tag = c.Connections.ElementAt(0).From.Tag;
                else
                    c.Tag = null;                
            }

            var value1 = m_XConnector.Tag as ShaderVariable;
            var value2 = m_YConnector.Tag as ShaderVariable;
            // Both inputs are checked before returning, so every missing input is reported in one
            // pass.
            if (value1 == null)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "X-input not connected"));
            }
            if (value2 == null)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Y-input not connected"));
            }
            if((value1 == null || value2 == null))
                return false;

            ShaderVariable resultShaderExpression = null;
            try
            {
                // X is the dividend and Y the divisor. A ShaderGenerateException thrown here
                // becomes a node error.
                resultShaderExpression = func.Divide(value1, value2);
            }
            catch (ShaderGenerateException e)
            {
                resultShaderExpression = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            var valueIdent = func.DeclareVariable(resultShaderExpression.Type);
            var valueIdentEqualizer = new ShaderVariable(valueIdent.Type, valueIdent.Code, valueIdent.Code);
            var valuecode = func.Equalize(valueIdentEqualizer, resultShaderExpression).Code;
            func.AddCodeLine(valuecode);

            // Set only on success; it was cleared at the start, so after a failure it stays null.
            m_ResultConnector.Tag = valueIdent;

            return true;
        }
	}
}
