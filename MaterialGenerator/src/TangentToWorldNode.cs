/*
 * Kept as a graph node with one input and one output, but its update always fails. It clears the
 * output Tag and records an error that points to the TransformDirection node, so it emits no code
 * and connected nodes receive no variable.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class TangentToWorldNode
        : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeConnector m_ValueConnector = null;
        [DataMemberAttribute]
        private NodeConnector m_ResultConnector = null;

        public TangentToWorldNode()
            : base("TangentToWorld")
        {
            m_ValueConnector = new NodeConnector("", ConnectorType.Input);
            m_ResultConnector = new NodeConnector("", ConnectorType.Output);

            AddConnector(m_ValueConnector);
            AddConnector(m_ResultConnector);
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();
            m_ResultConnector.Tag = null;
            m_Errors.Add(new MaterialFragmentNodeError(this, "Node is deprecated, use TransformDirection node instead."));
            return false;
        }
    }
}
