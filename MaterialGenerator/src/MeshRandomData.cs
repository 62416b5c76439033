/*
 * Source node with one output and no inputs. It asks the effect for per-mesh random data, taking
 * the vertex version while the vertex shader is generated and the pixel version otherwise. That
 * data is registered as an input parameter of the current function and published on the output
 * Tag. The update always returns true.
 */
using System;
using System.Drawing.Design;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class MeshRandomData : MaterialFragmentNode
    {
        [DataMember]
        private NodeConnector m_OutputConnector;

        public MeshRandomData() : base("Mesh Random Data")
        {
            m_OutputConnector = new NodeConnector("Out", ConnectorType.Output);
            AddConnector(m_OutputConnector);
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();
            ShaderVariable variable = null;
            if(shader == effect.VertexShader)
            {
                variable = effect.AddVertexRandomData();
            }
            else
            {
                variable = effect.AddPixelRandomData();
            }
            m_OutputConnector.Tag = func.AddInputParameter(variable);
            return true;
        }

    }
}
