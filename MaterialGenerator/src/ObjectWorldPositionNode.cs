/*
 * Exposes the object's world position to a material graph in the vertex or pixel shader. The
 * constructor runs the same hooks the DataContract serializer calls, so a new node and a
 * deserialized one both end with exactly one output connector. UpdateMaterialFragmentNode then
 * fetches the position from the effect, makes it a parameter of func and puts it on that
 * connector's Tag.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class ObjectWorldPositionNode
        : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeConnector m_OutputConnector = null;

        public ObjectWorldPositionNode()
            : base("ObjectWorldPosition")
        {
            InitializeValueTypes(default(StreamingContext));
            InitializeReferenceTypes(default(StreamingContext));
        }
        
        [OnDeserializing]
        private void InitializeValueTypes(StreamingContext context)
        { }

        [OnDeserialized]
        private void InitializeReferenceTypes(StreamingContext context)
        {
            // The connector is created only when deserialization did not restore one, so a loaded
            // node does not gain a second output.
            if (this.m_OutputConnector == null)
            {
                this.m_OutputConnector = new NodeConnector("", ConnectorType.Output);
                this.m_OutputConnector.Tag = null;
                this.AddConnector(m_OutputConnector);
            }

        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();
            // The Tag is cleared first, so a failed update leaves no earlier variable for
            // downstream nodes to read.
            m_OutputConnector.Tag = null;

            ShaderVariable positionVariable = null;
            if (shader == effect.VertexShader)
            {
                positionVariable = effect.AddVertexObjectWorldPosition();
            }
            else if (shader == effect.PixelShader)
            {
                positionVariable = effect.AddPixelObjectWorldPosition();
            }
            if (positionVariable == null)
            {
                this.m_Errors.Add(new MaterialFragmentNodeError(this, "Can only use object world position in Vertex Shader or Pixel Shader"));
                return false;
            }
            positionVariable = func.AddInputParameter(positionVariable);
            m_OutputConnector.Tag = positionVariable;
            return true;
        }
    }
}
