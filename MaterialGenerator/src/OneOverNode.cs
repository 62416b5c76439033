/*
 * Graph node that emits code for the reciprocal of one input via func.Rcp. Upstream Tags are
 * copied onto the input connectors first, and the Value tag must be a ShaderVariable. The Rcp
 * expression is stored in a declared variable of its type, which becomes the output Tag. A missing
 * input or a ShaderGenerateException from Rcp adds an error and returns false.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using NodeGraph;

namespace MaterialGenerator {
    [DataContract]
    public class OneOverNode : MaterialFragmentNode {
        [DataMember]
        NodeConnector m_ValueConnector;
        [DataMember]
        NodeConnector m_ResultConnector;

        public OneOverNode() : base("One Over") {
            m_ValueConnector = new NodeConnector("Value", ConnectorType.Input);
            m_ValueConnector.Tag = null;
            m_ResultConnector = new NodeConnector("", ConnectorType.Output);
            m_ResultConnector.Tag = null;

            AddConnector(m_ValueConnector);
            AddConnector(m_ResultConnector);
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func) {
            // The output is cleared first, so a failed update never leaves an earlier pass's
            // variable for downstream nodes.
            m_ResultConnector.Tag = null;
            m_Errors.Clear();

            foreach(NodeConnector input in Inputs) {
                if (input.Connected) {
                    input.Tag = input.Connections.ElementAt(0).From.Tag;
                } else {
                    input.Tag = null;
                }
            }

            ShaderVariable value = m_ValueConnector.Tag as ShaderVariable;
            if (value == null) {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Value-input not connected"));
            }

            if (value == null) {
                return false;
            }

            ShaderVariable resultFunction = null;
            try {
                // An input of 4 yields an expression for 0.25. Input types that Rcp cannot handle
                // come back as ShaderGenerateException, whose message is kept.
                resultFunction = func.Rcp(value);
            } catch (ShaderGenerateException e) {
                resultFunction = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            // DeclareVariable and Equalize sit outside the try, so exceptions from them are not
            // turned into node errors.
            ShaderVariable declaredResultVariable = func.DeclareVariable(resultFunction.Type);
            string declaredResultCode = func.Equalize(new ShaderVariable(declaredResultVariable.Type, declaredResultVariable.Code, declaredResultVariable.Code), resultFunction).Code;

            func.AddCodeLine(declaredResultCode);

            m_ResultConnector.Tag = declaredResultVariable;
            return true;
        }
    }
}
