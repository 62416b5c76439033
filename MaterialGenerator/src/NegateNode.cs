/*
 * Graph node that emits code for the negation of one input, read from the first upstream
 * connection's Tag. func.Negate builds the expression, and a ShaderGenerateException turns into a
 * node error. On success a declared variable holding the result is set as the output Tag; a
 * missing input adds an error and returns false.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using NodeGraph;

namespace MaterialGenerator {
    [DataContract]
    public class NegateNode : MaterialFragmentNode {
        [DataMember]
        NodeConnector m_ValueConnector;
        [DataMember]
        NodeConnector m_ResultConnector;

        public NegateNode() : base("Negate") {
            m_ValueConnector = new NodeConnector("", ConnectorType.Input);
            m_ResultConnector = new NodeConnector("", ConnectorType.Output);

            AddConnector(m_ValueConnector);
            AddConnector(m_ResultConnector);
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func) {
            m_Errors.Clear();
            ShaderVariable value = null;

            if (m_ValueConnector.Connected) {
                value = m_ValueConnector.Connections.First().From.Tag as ShaderVariable;
            }

            if (value == null) {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Value-input not connected"));
                return false;
            }

            ShaderVariable resultNegate = null;
            try {
                // Which input types may be negated is left to func.Negate; this node checks only
                // that a ShaderVariable arrived.
                resultNegate = func.Negate(value);
            } catch (ShaderGenerateException e) {
                resultNegate = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            // The declared variable takes the expression's type, so whatever type Negate reports
            // is the type downstream nodes see.
            ShaderVariable declaredResultVariable = func.DeclareVariable(resultNegate.Type);
            ShaderVariable resultVariable = new ShaderVariable(declaredResultVariable.Type, declaredResultVariable.Code, declaredResultVariable.Code);
            func.AddCodeLine(func.Equalize(resultVariable, resultNegate).Code);

            m_ResultConnector.Tag = declaredResultVariable;
            return true;
        }
    }
}
