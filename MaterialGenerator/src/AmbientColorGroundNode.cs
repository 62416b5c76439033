/*
 * Graph node with one output that never produces a value. Each update clears earlier errors and
 * the output tag, records a deprecation error and returns false, so any node wired to its output
 * finds a null tag.
 */
using NodeGraph;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    [DataContractAttribute]
    public class AmbientColorGroundNode : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeConnector m_OutputConnector;

        /// <summary>
        /// Initialize is empty, so the constructor only builds and registers the single output
        /// connector.
        /// </summary>
        public AmbientColorGroundNode()
            : base("Ambient Color Ground")
        {
            Initialize(default(System.Runtime.Serialization.StreamingContext));
            m_OutputConnector = new NodeConnector("", ConnectorType.Output);
            base.AddConnector(m_OutputConnector);
        }

        [OnDeserializing]
        private void Initialize(StreamingContext context)
        {
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();
            m_OutputConnector.Tag = null;

            m_Errors.Add(new MaterialFragmentNodeError(this, "AmbientColorGroundNode is deprecated."));

            return false;            
        }
    }
}
