/*
 * Exposes the world-space position to a material graph. The position is fetched from the effect
 * for the vertex or pixel shader, and any other shader is rejected. It is then cut down to three
 * components, passed to func as an input parameter and published on the single output connector's
 * Tag.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class WorldPositionNode
        : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeConnector m_OutputConnector = null;

        public WorldPositionNode()
            : base("WorldPosition")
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
                normalVariable = effect.AddVertexWorldPosition();
            }
            else if (shader == effect.PixelShader)
            {
                normalVariable = effect.AddPixelWorldPosition();
            }
            else
            {
                this.m_Errors.Add(new MaterialFragmentNodeError(this, "Can only add world position in Vertex Shader or Pixel Shader"));
                return false;
            }
            // Keeps x, y and z only, because the fourth slot is Components.None; the mask is built
            // through the shader's main function, and func then receives the masked float3.
            normalVariable = shader.MainFunction.Mask(normalVariable, Components.X, Components.Y, Components.Z, Components.None);
            normalVariable = func.AddInputParameter(normalVariable);
            m_OutputConnector.Tag = normalVariable;
            return true;
        }
    }
}
