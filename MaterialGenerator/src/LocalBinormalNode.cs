/*
 * Supplies the mesh's normalized local binormal to a material graph. UpdateMaterialFragmentNode
 * asks the effect for this variable in whichever shader is being generated, vertex or pixel. It
 * then makes the variable an input parameter of the current function and publishes it on the
 * single output connector's Tag, which is where connected nodes read it.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class LocalBinormalNode
        : MaterialFragmentNode
    {
        [DataMember]
        private NodeConnector m_OutputConnector = null;

        public LocalBinormalNode()
            : base("LocalBinormal")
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
                normalVariable = effect.AddVertexLocalBinormalNormalized();
            }
            else if (shader == effect.PixelShader)
            {
                normalVariable = effect.AddPixelLocalBinormalNormalized();
            }
            // The variable is still null when the shader is neither the effect's vertex nor its
            // pixel shader; the node then records an error, returns false and leaves the output
            // Tag as it was.
            if (normalVariable == null)
            {
                this.m_Errors.Add(new MaterialFragmentNodeError(this, "Can only add local binormal in Vertex Shader or Pixel Shader"));
                return false;
            }
            normalVariable = func.AddInputParameter(normalVariable);
            m_OutputConnector.Tag = normalVariable;
            return true;
        }
    }
}
