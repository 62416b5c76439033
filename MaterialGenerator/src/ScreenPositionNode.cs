/*
 * Publishes the effect's pixel UV position on the node's only output connector, after passing it
 * to func as an input parameter.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class ScreenPositionNode
        : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeConnector m_OutputConnector = null;

        public ScreenPositionNode()
            : base("ScreenPosition")
        {
            m_OutputConnector = new NodeConnector("", ConnectorType.Output);
            AddConnector(m_OutputConnector);
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();
            // Both the vertex shader and any other shader are rejected, since only the
            // pixel-shader variant is requested here; on failure the Tag is left as it was.
            if (shader != effect.PixelShader)
            {
                this.m_Errors.Add(new MaterialFragmentNodeError(this, "Can only add screen position in Pixel Shader"));
                return false;
            }
            ShaderVariable positionVariable = effect.AddPixelUVPosition();
            positionVariable = func.AddInputParameter(positionVariable);
            m_OutputConnector.Tag = positionVariable;
            return true;
        }
    }
}
