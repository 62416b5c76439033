/*
 * Graph node that emits code for the inverse square root of one input. UpdateMaterialFragmentNode
 * copies each input's upstream Tag onto its input connector and reads the Value tag as a
 * ShaderVariable. It asks func for the inverse-square-root expression, declares a variable of that
 * expression's type, appends the generated line, and publishes the variable on the output Tag for
 * downstream nodes. Problems are recorded in m_Errors and reported by returning false.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using NodeGraph;

namespace MaterialGenerator {
    [DataContract]
    public class InverseSquareRootNode : MaterialFragmentNode {
        [DataMember]
        NodeConnector m_ValueConnector;
        [DataMember]
        NodeConnector m_ResultConnector;

        public InverseSquareRootNode() : base("Inverse Square Root") {
            m_ValueConnector = new NodeConnector("Value", ConnectorType.Input);
            m_ValueConnector.Tag = null;
            m_ResultConnector = new NodeConnector("", ConnectorType.Output);
            m_ResultConnector.Tag = null;

            AddConnector(m_ValueConnector);
            AddConnector(m_ResultConnector);
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func) {
            // The output is cleared first, so any failed update leaves downstream nodes reading
            // null rather than a variable from an earlier pass.
            m_ResultConnector.Tag = null;
            m_Errors.Clear();

            foreach(NodeConnector input in Inputs) {
                if (input.Connected) {
                    // Only the first connection is read. The upstream node must already have been
                    // updated in this pass, so that its output Tag holds its ShaderVariable.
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
                // Input types the function cannot handle surface as ShaderGenerateException, and
                // its message becomes the node error.
                resultFunction = func.InverseSquareRoot(value);
            } catch (ShaderGenerateException e) {
                resultFunction = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            ShaderVariable declaredResultVariable = func.DeclareVariable(resultFunction.Type);
            string declaredResultCode = func.Equalize(new ShaderVariable(declaredResultVariable.Type, declaredResultVariable.Code, declaredResultVariable.Code), resultFunction).Code;

            func.AddCodeLine(declaredResultCode);

            m_ResultConnector.Tag = declaredResultVariable;
            return true;
        }
    }
}
