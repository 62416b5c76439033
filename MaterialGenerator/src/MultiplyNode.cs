/*
 * Graph node that emits code for the product of inputs X and Y. Upstream Tags are copied onto the
 * input connectors, and both inputs are validated here before func.Multiply builds the expression.
 * The product is stored in a declared variable that is published on the output Tag. When both X
 * and Y are missing, both errors are added before returning false.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using NodeGraph;

namespace MaterialGenerator {
    [DataContract]
    public class MultiplyNode : MaterialFragmentNode {
        [DataMember]
        NodeConnector m_XConnector;
        [DataMember]
        NodeConnector m_YConnector;
        [DataMember]
        NodeConnector m_ResultConnector;

        public MultiplyNode() : base("Multiply") {
            m_XConnector = new NodeConnector("X", ConnectorType.Input);
            m_XConnector.Tag = null;
            m_YConnector = new NodeConnector("Y", ConnectorType.Input);
            m_YConnector.Tag = null;
            m_ResultConnector = new NodeConnector("", ConnectorType.Output);
            m_ResultConnector.Tag = null;

            AddConnector(m_XConnector);
            AddConnector(m_YConnector);
            AddConnector(m_ResultConnector);
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func) {
            // The output is reset first, so every early return below leaves downstream nodes
            // reading null.
            m_ResultConnector.Tag = null;
            m_Errors.Clear();

            foreach(NodeConnector input in Inputs) {
                if (input.Connected) {
                    input.Tag = input.Connections.ElementAt(0).From.Tag;
                } else {
                    input.Tag = null;
                }
            }

            ShaderVariable x = m_XConnector.Tag as ShaderVariable;
            ShaderVariable y = m_YConnector.Tag as ShaderVariable;

            if (x == null) {
                m_Errors.Add(new MaterialFragmentNodeError(this, "X-input not connected"));
            }

            if (y == null) {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Y-input not connected"));
            }

            if (x == null || y == null) {
                return false;
            }

            // Each operand must be one of the four float types, Float through Float4; any other
            // type is rejected with an error naming that operand.
            if (x.Type != Types.Float && x.Type != Types.Float2 && x.Type != Types.Float3 && x.Type != Types.Float4) {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Invalid X-input"));
                return false;
            }

            if (y.Type != Types.Float && y.Type != Types.Float2 && y.Type != Types.Float3 && y.Type != Types.Float4) {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Invalid Y-input"));
                return false;
            }

            // The operands must match in type unless one is a scalar Float. For example, Float3
            // times Float3 or Float3 times Float passes, while Float3 times Float2 fails with a
            // message naming both types.
            if (x.Type != y.Type && x.Type != Types.Float && y.Type != Types.Float) {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Can not multiply " + x.Type + " and " + y.Type));
                return false;
            }

            // There is no try block here, so the checks above are the only guard; an exception
            // from Multiply, DeclareVariable or Equalize reaches the caller.
            ShaderVariable multiplied = func.Multiply(x, y);

            ShaderVariable declaredResultVariable = func.DeclareVariable(multiplied.Type);
            string declaredResultCode = func.Equalize(new ShaderVariable(declaredResultVariable.Type, declaredResultVariable.Code, declaredResultVariable.Code), multiplied).Code;

            func.AddCodeLine(declaredResultCode);

            m_ResultConnector.Tag = declaredResultVariable;
            return true;
        }
    }
}
