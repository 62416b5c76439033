/*
 * Graph node that emits code raising a Value input to a Power input. Upstream Tags are copied onto
 * the input connectors, and both inputs are required. func.Power builds the expression, and the
 * result is held in a declared variable published on the output Tag. Type compatibility between
 * Value and Power is left to func.Power, whose ShaderGenerateException message becomes the node
 * error.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using NodeGraph;

namespace MaterialGenerator {
    [DataContract]
    public class PowerNode : MaterialFragmentNode {
        [DataMember]
        NodeConnector m_ValueConnector;
        [DataMember]
        NodeConnector m_PowerConnector;
        [DataMember]
        NodeConnector m_ResultConnector;

        public PowerNode() : base("Power") {
            m_ValueConnector = new NodeConnector("Value", ConnectorType.Input);
            m_ValueConnector.Tag = null;
            m_PowerConnector = new NodeConnector("Power", ConnectorType.Input);
            m_PowerConnector.Tag = null;
            m_ResultConnector = new NodeConnector("", ConnectorType.Output);
            m_ResultConnector.Tag = null;

            AddConnector(m_ValueConnector);
            AddConnector(m_PowerConnector);
            AddConnector(m_ResultConnector);
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func) {
            // The output is reset so that any false return leaves downstream nodes with a null
            // Tag.
            m_ResultConnector.Tag = null;
            m_Errors.Clear();

            // Every input connector is refreshed on each pass, so a disconnected input drops any
            // tag kept from an earlier update.
            foreach(NodeConnector input in Inputs) {
                if (input.Connected) {
                    input.Tag = input.Connections.ElementAt(0).From.Tag;
                } else {
                    input.Tag = null;
                }
            }

            ShaderVariable value = m_ValueConnector.Tag as ShaderVariable;
            ShaderVariable power = m_PowerConnector.Tag as ShaderVariable;

            if (value == null) {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Value-input not connected"));
            }

            if (power == null) {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Power-input not connected"));
            }

            // This check comes after both errors are added, so when Value and Power are both
            // unconnected the node reports two errors, not one.
            if (value == null || power == null) {
                return false;
            }

            ShaderVariable resultPow = null;
            try {
                // For example, Value 2 and Power 3 produce an expression for 8.
                resultPow = func.Power(value, power);
            } catch (ShaderGenerateException e) {
                resultPow = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            ShaderVariable declaredResultVariable = func.DeclareVariable(resultPow.Type);
            string declaredResultCode = func.Equalize(new ShaderVariable(declaredResultVariable.Type, declaredResultVariable.Code, declaredResultVariable.Code), resultPow).Code;

            func.AddCodeLine(declaredResultCode);

            m_ResultConnector.Tag = declaredResultVariable;
            return true;
        }
    }
}
