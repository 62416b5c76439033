/*
 * Graph node that outputs a float3 read from entry 0 of the effect's fog property matrix. Update
 * registers the matrix for the vertex or pixel shader and declares a float3 temporary. It emits
 * one assignment from the X, Y and Z of that entry and publishes the temporary on the output Tag.
 * HeightFogColorNode follows the same steps with entry 1.
 */
using System;
using System.Linq;
using NodeGraph;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    [DataContractAttribute]
    public class FogColorNode : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeConnector m_OutputConnector;

        public FogColorNode()
            : base("Fog Color")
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
            // The tag is reset before the stage check, so an update that fails leaves no stale
            // variable for downstream nodes.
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
                m_Errors.Add(new MaterialFragmentNodeError(this, "Can only use FogColorNode in VS or PS"));
                return false;
            }

            ShaderVariable tmpVariable = func.DeclareVariable(Types.Float3);
            // The mask keeps X, Y and Z of the indexed entry, matching the declared float3.
            ShaderVariable expression = func.Mask(func.Index(fogProperties, func.CreateInt(0)), Components.X, Components.Y, Components.Z, Components.None);

            func.AddCodeLine(func.Equalize(new ShaderVariable(tmpVariable.Type, tmpVariable.Code), expression).Code);

            m_OutputConnector.Tag = tmpVariable;

            return true;
        }
    }
}
