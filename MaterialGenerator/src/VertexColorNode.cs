/*
 * Exposes the vertex colour input as an RGB output plus one output per channel, in either shader
 * stage. Each update clears the five output tags and adds the colour input to the effect for the
 * current stage. It then takes that input as a function parameter and tags only the connected
 * outputs with masked views of it, leaving the others null.
 */
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    [DataContractAttribute]
    public class VertexColorNode : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeGraph.NodeConnector m_OutputRGB;
        [DataMemberAttribute]
        private NodeGraph.NodeConnector m_OutputR;
        [DataMemberAttribute]
        private NodeGraph.NodeConnector m_OutputG;
        [DataMemberAttribute]
        private NodeGraph.NodeConnector m_OutputB;
        [DataMemberAttribute]
        private NodeGraph.NodeConnector m_OutputA;

        public VertexColorNode() : base("VertexColor")
        {
            m_OutputRGB = new NodeGraph.NodeConnector("RGB", NodeGraph.ConnectorType.Output);
            m_OutputR = new NodeGraph.NodeConnector("R", NodeGraph.ConnectorType.Output);
            m_OutputG = new NodeGraph.NodeConnector("G", NodeGraph.ConnectorType.Output);
            m_OutputB = new NodeGraph.NodeConnector("B", NodeGraph.ConnectorType.Output);
            m_OutputA = new NodeGraph.NodeConnector("A", NodeGraph.ConnectorType.Output);

            this.AddConnector(m_OutputRGB);
            this.AddConnector(m_OutputR);
            this.AddConnector(m_OutputG);
            this.AddConnector(m_OutputB);
            this.AddConnector(m_OutputA);
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();

            // Reset first, so an output disconnected since the last update loses its old variable.
            m_OutputRGB.Tag = null;
            m_OutputR.Tag = null;
            m_OutputG.Tag = null;
            m_OutputB.Tag = null;
            m_OutputA.Tag = null;

            ShaderVariable vertexColorVariable = null;
            // Any shader other than the effect's vertex shader uses the pixel-stage colour input.
            if (shader == effect.VertexShader)
            {
                vertexColorVariable = effect.AddVertexVertexColor();
            }
            else
            {
                vertexColorVariable = effect.AddPixelVertexColor();
            }

            // Turns the effect-level input into a reference usable inside this function, which the
            // masks below read from.
            ShaderVariable vertexColor = func.AddInputParameter(vertexColorVariable);

            ShaderVariable RGBVariable = null;
            ShaderVariable RVariable = null;
            ShaderVariable GVariable = null;
            ShaderVariable BVariable = null;
            ShaderVariable AVariable = null;
            
            // RGB takes .xyz, while R, G, B and A take .x, .y, .z and .w, each only when that
            // output is wired.
            if (m_OutputRGB.Connected)
            {
                RGBVariable = func.Mask(vertexColor, Components.X, Components.Y, Components.Z, Components.None);
            }
            if (m_OutputR.Connected)
            {
                RVariable = func.Mask(vertexColor, Components.X, Components.None, Components.None, Components.None);
            }
            if (m_OutputG.Connected)
            {
                GVariable = func.Mask(vertexColor, Components.Y, Components.None, Components.None, Components.None);
            }
            if (m_OutputB.Connected)
            {
                BVariable = func.Mask(vertexColor, Components.Z, Components.None, Components.None, Components.None);
            }
            if (m_OutputA.Connected)
            {
                AVariable = func.Mask(vertexColor, Components.W, Components.None, Components.None, Components.None);
            }

            // All tags are assigned together at the end, and unwired outputs receive the nulls
            // declared above.
            m_OutputRGB.Tag = RGBVariable;
            m_OutputR.Tag = RVariable;
            m_OutputG.Tag = GVariable;
            m_OutputB.Tag = BVariable;
            m_OutputA.Tag = AVariable;

            return true;
        }
    }
}
