/*
 * Graph node that exposes the camera world position for the current stage. Update asks the effect
 * to add the vertex or pixel variant and publishes the returned variable directly on the output
 * Tag, with no temporary and no code line. Any stage other than the vertex or pixel shader records
 * an error and leaves the tag null.
 */
using NodeGraph;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    [DataContractAttribute]
    public class CameraWorldPositionNode : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeConnector m_OutputConnector;

        public CameraWorldPositionNode()
            : base("Camera World Position")
        {
            m_OutputConnector = new NodeConnector("", ConnectorType.Output);
            base.AddConnector(m_OutputConnector);
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();
            m_OutputConnector.Tag = null;

            ShaderVariable cameraWorldPosition = null;

            if (shader == effect.VertexShader)
            {
                cameraWorldPosition = effect.AddVertexCameraWorldPosition();
                
            }
            else if (shader == effect.PixelShader)
            {
                cameraWorldPosition = effect.AddPixelCameraWorldPosition();
                
            }
            else
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Can only use CameraWorldPosition in Vertex Shader or Pixel Shader"));
                return false;
            }

            // Unlike CameraVectorNode, the effect variable is used as it is, without
            // AddInputParameter.
            m_OutputConnector.Tag = cameraWorldPosition;

            return true;

        }
    }
}
