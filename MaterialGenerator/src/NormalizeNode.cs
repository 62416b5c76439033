/*
 * Normalizes whatever vector feeds its single input. UpdateMaterialFragmentNode reads the
 * ShaderVariable left on the source connector's Tag and has func emit the normalize expression. It
 * then copies the result into a freshly declared variable and publishes that variable on the
 * output Tag. A missing input, or a ShaderGenerateException thrown by func.Normalize, becomes an
 * entry in m_Errors and a false return.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class NormalizeNode
        : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeConnector m_ValueConnector = null;
        [DataMemberAttribute]
        private NodeConnector m_ResultConnector = null;

        public NormalizeNode()
            : base("Normalize")
        {
            m_ValueConnector = new NodeConnector("", ConnectorType.Input);
            m_ResultConnector = new NodeConnector("", ConnectorType.Output);

            AddConnector(m_ValueConnector);
            AddConnector(m_ResultConnector);
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();
            ShaderVariable valueVariable = null;
            if (m_ValueConnector.Connected)
            {
                // Only the first connection is read; a source whose Tag is not a ShaderVariable,
                // null included, is treated the same as an unconnected input.
                valueVariable = m_ValueConnector.Connections.First().From.Tag as ShaderVariable;
            }
            if (valueVariable == null)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Value-input not connected"));
                return false;
            }
            
            ShaderVariable normalizedVariable = null;
            try
            {
                normalizedVariable = func.Normalize(valueVariable);
            }
            catch (ShaderGenerateException e)
            {
                normalizedVariable = null;
                this.m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            // equalize result to an output variable for distinct name
            ShaderVariable resultVariable = func.DeclareVariable(normalizedVariable.Type);
            // The declared variable is wrapped with its own code as both strings for the Equalize
            // line that stores normalizedVariable into it; the output Tag gets the declared
            // variable, not this wrapper.
            ShaderVariable resultVariableMask = new ShaderVariable(resultVariable.Type, resultVariable.Code, resultVariable.Code);
            func.AddCodeLine(func.Equalize(resultVariableMask, normalizedVariable).Code);
            m_ResultConnector.Tag = resultVariable;
            return true;
        }
    }
}
