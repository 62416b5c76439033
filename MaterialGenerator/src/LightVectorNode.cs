/*
 * Graph node that exposes the X, Y and Z of entry 0 of the effect's light property matrix, the
 * same matrix AmbientColorNode reads at entry 1. Update registers the matrix for the vertex or
 * pixel shader and publishes the masked expression itself on the output Tag. It declares no
 * temporary and emits no code line.
 */
using System;
using System.Linq;
using NodeGraph;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    [DataContractAttribute]
    public class LightVectorNode : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeConnector m_OutputConnector;

        public LightVectorNode()
            : base("LightVector")
        {
            m_OutputConnector = new NodeConnector("", ConnectorType.Output);
            base.AddConnector(m_OutputConnector);
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();


            ShaderVariable lightProperties = null;

            if (shader == effect.VertexShader)
            {
                lightProperties = effect.AddVertexLightPropertyMatrix();
            }
            else if (shader == effect.PixelShader)
            {
                lightProperties = effect.AddPixelLightPropertyMatrix();
            }
            else
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Can only use LightVectorNode in VS or PS"));
                return false;
            }

            // The expression is not assigned to a variable here; its code travels to whichever
            // node consumes the tag.
            ShaderVariable lightVector = func.Mask(func.Index(lightProperties, func.CreateInt(0)), Components.X, Components.Y, Components.Z, Components.None);

            m_OutputConnector.Tag = lightVector;
            return true;

        }
    }
}
