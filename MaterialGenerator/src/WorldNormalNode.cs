/*
 * Supplies the normalized world-space normal to a material graph. The variable comes from the
 * effect for the vertex or pixel shader being built, and any other shader is rejected by the
 * explicit else. It is then made an input parameter of func, and the result is placed on the
 * output connector's Tag.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class WorldNormalNode
        : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeConnector m_OutputConnector = null;

        public WorldNormalNode()
            : base("WorldNormal")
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
                normalVariable = effect.AddVertexWorldNormalNormalized();
            }
            else if (shader == effect.PixelShader)
            {
                normalVariable = effect.AddPixelWorldNormalNormalized();
            }
            else
            {
                this.m_Errors.Add(new MaterialFragmentNodeError(this, "Can only add world normal in Vertex Shader or Pixel Shader"));
                return false;
            }
            // The Tag holds the variable returned by AddInputParameter, not the effect's own
            // variable, so nodes reading the Tag use what func received.
            normalVariable = func.AddInputParameter(normalVariable);
            m_OutputConnector.Tag = normalVariable;
            return true;
        }
    }
}
