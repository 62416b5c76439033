/*
 * Graph node that emits code for the length of one input. The input expression is first stored in
 * a freshly declared variable and Length is built on that variable. A second declared variable
 * receives the result and is placed on the output Tag for downstream nodes. A missing input or a
 * ShaderGenerateException adds an error and returns false.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using NodeGraph;

namespace MaterialGenerator {
    [DataContract]
    public class LengthNode : MaterialFragmentNode {
        [DataMember]
        NodeConnector m_ValueConnector;
        [DataMember]
        NodeConnector m_ResultConnector;

        public LengthNode() : base("Length") {
            m_ValueConnector = new NodeConnector("", ConnectorType.Input);
            m_ResultConnector = new NodeConnector("", ConnectorType.Output);

            AddConnector(m_ValueConnector);
            AddConnector(m_ResultConnector);
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func) {
            m_Errors.Clear();
            ShaderVariable value = null;

            if (m_ValueConnector.Connected) {
                // The upstream output Tag is read directly instead of being copied onto the input
                // connector. A tag that is not a ShaderVariable counts as not connected.
                value = m_ValueConnector.Connections.First().From.Tag as ShaderVariable;
            }

            if (value == null) {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Value-input not connected"));
                return false;
            }

            ShaderVariable resultLength = null;
            try {
                // The input is materialised as its own variable before Length sees it, so Length
                // receives the declared name rather than the upstream expression. The third
                // constructor argument is null here, unlike the result variable below.
                ShaderVariable declaredInput = func.DeclareVariable(value.Type);
                func.AddCodeLine(func.Equalize(new ShaderVariable(declaredInput.Type, declaredInput.Code, (string)null), value).Code);

                resultLength = func.Length(declaredInput);
            } catch (ShaderGenerateException e) {
                resultLength = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            // The result variable takes whatever type Length reports, and downstream nodes read
            // that declared variable rather than the raw Length expression.
            ShaderVariable declaredResultVariable = func.DeclareVariable(resultLength.Type);
            ShaderVariable resultVariable = new ShaderVariable(declaredResultVariable.Type, declaredResultVariable.Code, declaredResultVariable.Code);
            func.AddCodeLine(func.Equalize(resultVariable, resultLength).Code);

            m_ResultConnector.Tag = declaredResultVariable;
            return true;
        }
    }
}
