/*
 * Supplies the mesh's normalized local tangent to a material graph. The update picks the vertex-
 * or pixel-shader version from the effect, turns it into an input parameter of func and publishes
 * the returned variable on the output connector's Tag, where linked nodes pick it up.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class LocalTangentNode
        : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeConnector m_OutputConnector = null;

        public LocalTangentNode()
            : base("LocalTangent")
        {
            m_OutputConnector = new NodeConnector("", ConnectorType.Output);
            AddConnector(m_OutputConnector);
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();
            ShaderVariable normalVariable = null;
            if (shader == effect.VertexShader)
            {
                normalVariable = effect.AddVertexLocalTangentNormalized();
            }
            else if (shader == effect.PixelShader)
            {
                normalVariable = effect.AddPixelLocalTangentNormalized();
            }
            // The variable remains null for any shader that is not the effect's vertex or pixel
            // shader; the update then records an error and returns false without setting the Tag.
            if (normalVariable == null)
            {
                this.m_Errors.Add(new MaterialFragmentNodeError(this, "Can only add local tangent in Vertex Shader or Pixel Shader"));
                return false;
            }
            normalVariable = func.AddInputParameter(normalVariable);
            m_OutputConnector.Tag = normalVariable;
            return true;
        }
    }
}
