/*
 * Graph node that outputs a float3 read from the effect's light property matrix. On update it
 * registers that matrix with the effect for the current stage, which must be the vertex or pixel
 * shader. It then emits a float3 temporary assigned from the X, Y and Z of entry 1 and publishes
 * the temporary on the output connector's Tag, where downstream nodes read it. Any other stage
 * records an error and leaves the output null.
 */
using System;
using System.Linq;
using NodeGraph;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    [DataContractAttribute]
    public class AmbientColorNode : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeConnector m_OutputConnector;

        public AmbientColorNode()
            : base("Sky Color")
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
            // The tag is cleared first, so a failed update leaves downstream nodes a null tag
            // instead of a stale variable.
            m_OutputConnector.Tag = null;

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
                m_Errors.Add(new MaterialFragmentNodeError(this, "Can only use Sky Color in VS or PS"));
                return false;
            }

            ShaderVariable tmpVariable = func.DeclareVariable(Types.Float3);
            ShaderVariable expression = func.Mask(func.Index(lightProperties, func.CreateInt(1)),Components.X,Components.Y,Components.Z,Components.None);

            func.AddCodeLine(func.Equalize(new ShaderVariable(tmpVariable.Type, tmpVariable.Code), expression).Code);


            m_OutputConnector.Tag = tmpVariable;

            return true;
            
        }
    }
}
