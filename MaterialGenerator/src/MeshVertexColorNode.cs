/*
 * Exposes a float4 material parameter as a graph node with an RGB output and one output per
 * channel. The constructor first runs the same defaults method the serializer calls before
 * deserializing, then creates and registers the five output connectors. Each update lets the base
 * class run first and stops if it fails. It then declares a global float4 shader variable under
 * the parameter name and registers a Vector4 effect parameter bound to that variable, with all
 * four components set to 1.0. Only the connected outputs are tagged with masked views of the
 * variable, and downstream nodes read their input from these tags.
 */
using NodeGraph;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    [DataContractAttribute]
    public class MeshVertexColorNode : MaterialFragmentParameterNode
    {
        [DataMemberAttribute]
        private NodeConnector m_OutputRGBConnector;
        [DataMemberAttribute]
        private NodeConnector m_OutputRConnector;
        [DataMemberAttribute]
        private NodeConnector m_OutputGConnector;
        [DataMemberAttribute]
        private NodeConnector m_OutputBConnector;
        [DataMemberAttribute]
        private NodeConnector m_OutputAConnector;

        public MeshVertexColorNode() : base("Mesh Vertex Color")
        {
            // Calls the deserializing hook by hand, so a newly built node gets the same
            // ParameterName and GroupName defaults that a deserialized one starts from.
            this.Initialize(new StreamingContext());

            m_OutputRGBConnector = new NodeConnector("RGB", ConnectorType.Output);
            m_OutputRConnector = new NodeConnector("R", ConnectorType.Output);
            m_OutputGConnector = new NodeConnector("G", ConnectorType.Output);
            m_OutputBConnector = new NodeConnector("B", ConnectorType.Output);
            m_OutputAConnector = new NodeConnector("A", ConnectorType.Output);

            this.AddConnector(m_OutputRGBConnector);
            this.AddConnector(m_OutputRConnector);
            this.AddConnector(m_OutputGConnector);
            this.AddConnector(m_OutputBConnector);
            this.AddConnector(m_OutputAConnector);
        }
    
        /// <summary>
        /// Runs before data members are read, so any stored values for these properties are applied
        /// after these defaults.
        /// </summary>
        [OnDeserializing]
        private void Initialize(StreamingContext context) {
            this.ParameterName = "_MeshVertexColor";
            this.GroupName = "";
        }
    
        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            // Drops errors from the previous update so that only this run's problems are reported.
            m_Errors.Clear();

            // A failed base update returns here before the tags below are reset, so in that case
            // the outputs keep whatever tags they had before.
            if (!base.UpdateMaterialFragmentNode(material, effect, shader, func))
            {
                return false;
            }

            // Reset so that outputs left unconnected carry null rather than a variable from an
            // earlier run.
            m_OutputRGBConnector.Tag = null;
            m_OutputRConnector.Tag = null;
            m_OutputGConnector.Tag = null;
            m_OutputBConnector.Tag = null;
            m_OutputAConnector.Tag = null;

            ShaderVariable colorVariable = null;
            // colorVariable comes back through the out parameter, and its VariableName is what the
            // effect parameter below is bound to.
            shader.AddGlobalVariable(Types.Float4, ParameterName, out colorVariable);

            MaterialVector4Parameter colorParameter = new MaterialVector4Parameter(ParameterName, colorVariable.VariableName, GroupName, 1.0f, 1.0f, 1.0f, 1.0f, false);

            effect.AddParameter(ref colorParameter);

            // Only wired outputs get a masked variable. For example, with just R and A connected,
            // R gets .x, A gets .w, and RGB, G and B stay null.
            if (m_OutputRGBConnector.Connected)
            {
                m_OutputRGBConnector.Tag = func.Mask(colorVariable, Components.X, Components.Y, Components.Z, Components.None);
            }
            if (m_OutputRConnector.Connected)
            {
                m_OutputRConnector.Tag = func.Mask(colorVariable, Components.X, Components.None, Components.None, Components.None);
            }
            if (m_OutputGConnector.Connected)
            {
                m_OutputGConnector.Tag = func.Mask(colorVariable, Components.Y, Components.None, Components.None, Components.None);
            }
            if (m_OutputBConnector.Connected)
            {
                m_OutputBConnector.Tag = func.Mask(colorVariable, Components.Z, Components.None, Components.None, Components.None);
            }
            if (m_OutputAConnector.Connected)
            {
                m_OutputAConnector.Tag = func.Mask(colorVariable, Components.W, Components.None, Components.None, Components.None);
            }

            return true;
        }
    }
}
