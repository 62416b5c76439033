/*
 * Graph node that emits code for the larger of two inputs, X and Y. Both upstream output Tags are
 * read, func.Max builds the expression, and the result is stored in a newly declared variable that
 * becomes the output Tag. An unusable type combination surfaces from func.Max as
 * ShaderGenerateException and ends as a node error with false.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using NodeGraph;

namespace MaterialGenerator {
    [DataContract]
    public class MaxNode : MaterialFragmentNode {
        [DataMember]
        NodeConnector m_XConnector;
        [DataMember]
        NodeConnector m_YConnector;
        [DataMember]
        NodeConnector m_ResultConnector;

        public MaxNode() : base("Max") {
            m_XConnector = new NodeConnector("X", ConnectorType.Input);
            m_YConnector = new NodeConnector("Y", ConnectorType.Input);
            m_ResultConnector = new NodeConnector("", ConnectorType.Output);

            AddConnector(m_XConnector);
            AddConnector(m_YConnector);
            AddConnector(m_ResultConnector);
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func) {
            m_Errors.Clear();
            ShaderVariable x = null;
            ShaderVariable y = null;

            if (m_XConnector.Connected) {
                x = m_XConnector.Connections.First().From.Tag as ShaderVariable;
            }

            if (m_YConnector.Connected) {
                y = m_YConnector.Connections.First().From.Tag as ShaderVariable;
            }

            // X is checked before Y and the method returns at the first failure, so with both
            // inputs missing only the X error is added.
            if (x == null) {
                m_Errors.Add(new MaterialFragmentNodeError(this, "X-input not connected"));
                return false;
            }

            if (y == null) {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Y-input not connected"));
                return false;
            }

            ShaderVariable resultMax = null;
            try {
                // Whether the types of X and Y may be combined is decided inside func.Max; this
                // node checks only that both arrived as ShaderVariables.
                resultMax = func.Max(x, y);
            } catch (ShaderGenerateException e) {
                resultMax = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            // Downstream nodes receive this declared variable, not the raw Max expression, so they
            // refer to the name declared here.
            ShaderVariable declaredResultVariable = func.DeclareVariable(resultMax.Type);
            ShaderVariable resultVariable = new ShaderVariable(declaredResultVariable.Type, declaredResultVariable.Code, declaredResultVariable.Code);
            func.AddCodeLine(func.Equalize(resultVariable, resultMax).Code);

            m_ResultConnector.Tag = declaredResultVariable;
            return true;
        }
    }
}
