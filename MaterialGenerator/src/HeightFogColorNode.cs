/*
 * Graph node that outputs a float3 taken from entry 1 of the effect's fog property matrix, where
 * FogColorNode reads entry 0. Update registers the matrix for the vertex or pixel shader and
 * declares a float3 temporary. It assigns the temporary the X, Y and Z of that entry in one
 * emitted line and publishes it on its output Tag. Other stages produce an error.
 */
using System;
using System.Linq;
using NodeGraph;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    [DataContractAttribute]
    public class HeightFogColorNode : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeConnector m_OutputConnector;

        public HeightFogColorNode()
            : base("Height Fog Color")
        {
            Initialize(default(System.Runtime.Serialization.StreamingContext));
            m_OutputConnector = new NodeConnector("", ConnectorType.Output);
            base.AddConnector(m_OutputConnector);
        }

        [OnDeserializing]
        private void Initialize(StreamingContext context)
        {

        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();
            // The tag is cleared first, so a failure leaves downstream nodes a null tag.
            m_OutputConnector.Tag = null;

            ShaderVariable fogProperties = null;

            if (shader == effect.VertexShader)
            {
                fogProperties = effect.AddVertexFogPropertyMatrix();
            }
            else if (shader == effect.PixelShader)
            {
                fogProperties = effect.AddPixelFogPropertyMatrix();
            }
            else
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Can only use HeightFogColorNode in VS or PS"));
                return false;
            }

            ShaderVariable tmpVariable = func.DeclareVariable(Types.Float3);
            ShaderVariable expression = func.Mask(func.Index(fogProperties, func.CreateInt(1)), Components.X, Components.Y, Components.Z, Components.None);

            // The assignment target is a fresh ShaderVariable carrying the temporary's type and
            // code.
            func.AddCodeLine(func.Equalize(new ShaderVariable(tmpVariable.Type, tmpVariable.Code), expression).Code);
            
            m_OutputConnector.Tag = tmpVariable;

            return true;
        }
    }
}
