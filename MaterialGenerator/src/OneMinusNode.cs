/*
 * Graph node that emits code for one minus its input. After copying upstream Tags onto the input
 * connector, it accepts only Float through Float4 and builds 1.0 minus the input with
 * func.Subtract. The result is stored in a declared variable and published on the output Tag. An
 * unconnected or invalid input adds an error and returns false.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using NodeGraph;

namespace MaterialGenerator {
    [DataContract]
    public class OneMinusNode : MaterialFragmentNode {
        [DataMember]
        NodeConnector m_InputConnector;
        [DataMember]
        NodeConnector m_OutputConnector;

        public OneMinusNode() : base("One Minus"){
            m_InputConnector = new NodeConnector("", ConnectorType.Input);
            m_InputConnector.Tag = null;
            m_OutputConnector = new NodeConnector("", ConnectorType.Output);
            m_OutputConnector.Tag = null;
            AddConnector(m_InputConnector);
            AddConnector(m_OutputConnector);
          }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func) {
            // The output is cleared before validation, so every failing path leaves the output Tag
            // null.
            m_OutputConnector.Tag = null;
            m_Errors.Clear();

            foreach(NodeConnector input in Inputs) {
                if (input.Connected) {
                    input.Tag = input.Connections.ElementAt(0).From.Tag;
                } else {
                    input.Tag = null;
                }
            }

            ShaderVariable input0 = m_InputConnector.Tag as ShaderVariable;
            if(input0 != null) {

                if (input0.Type != Types.Float && input0.Type != Types.Float2 && input0.Type != Types.Float3 && input0.Type != Types.Float4) {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Invalid Input"));
                    return false;
                }

                // The constant is a scalar Float, so a vector input relies on Subtract combining a
                // scalar with a vector. For example, an input of 0.25 gives 0.75.
                ShaderVariable subtraction = func.Subtract(func.CreateFloat(1.0f), input0);

                // A null from Subtract ends the update with false but adds no entry to m_Errors.
                if (subtraction == null) {
                    return false;
                }

                ShaderVariable declaredSubtractionVariable = func.DeclareVariable(subtraction.Type);
                ShaderVariable subtractionVariable = new ShaderVariable(declaredSubtractionVariable.Type, declaredSubtractionVariable.Code, declaredSubtractionVariable.Code);
                func.AddCodeLine(func.Equalize(subtractionVariable, subtraction).Code);

                m_OutputConnector.Tag = declaredSubtractionVariable;

                return true;
            } else {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Input not connected"));
                return false;
            }
        }
    }
}
