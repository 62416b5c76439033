/*
 * Supplies the mesh's normalized local normal to a material graph. UpdateMaterialFragmentNode
 * requests the variable from the effect for the vertex or pixel shader being built, adds it as an
 * input parameter of func and stores the returned variable on the output connector's Tag for
 * downstream nodes to read.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class LocalNormalNode
        : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeConnector m_OutputConnector = null;

        public LocalNormalNode()
            : base("LocalNormal")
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
                normalVariable = effect.AddVertexLocalNormalNormalized();
            }
            else if (shader == effect.PixelShader)
            {
                normalVariable = effect.AddPixelLocalNormalNormalized();
            }
            // The variable stays null when the shader is neither the effect's vertex nor its pixel
            // shader; an error is recorded, false is returned and the output Tag is not touched.
            if (normalVariable == null)
            {
                this.m_Errors.Add(new MaterialFragmentNodeError(this, "Can only add local normal in Vertex Shader or Pixel Shader"));
                return false;
            }
            normalVariable = func.AddInputParameter(normalVariable);
            m_OutputConnector.Tag = normalVariable;
            return true;
        }
    }
}
