/*
 * Graph node whose output is the tangent-space view input of the current shader stage. Update asks
 * the effect to add that variable for the vertex or pixel shader, turns it into an input parameter
 * of the function being generated and publishes the parameter on the output Tag. It emits no code
 * line.
 */
using NodeGraph;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    [DataContractAttribute]
    public class CameraVectorNode : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeConnector m_OutputConnector;

        public CameraVectorNode()
            : base("CameraVector")
        {
            m_OutputConnector = new NodeConnector("", ConnectorType.Output);
            base.AddConnector(m_OutputConnector);
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();

            ShaderVariable tangentView = null;
            if (shader == effect.VertexShader)
            {
                tangentView = effect.AddVertexTangentView();
            }
            else if (shader == effect.PixelShader)
            {
                tangentView = effect.AddPixelTangentView();
            }
            else
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Can only use CameraVector node in VS or PS"));
                return false;
            }

            // The output is the function parameter, not the effect variable itself.
            ShaderVariable tangentViewParameter = func.AddInputParameter(tangentView);
            m_OutputConnector.Tag = tangentViewParameter;
            return true;
        }
    }
}
