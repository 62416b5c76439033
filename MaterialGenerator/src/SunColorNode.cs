/*
 * Outputs a float3 taken from the effect's light property matrix in the vertex or pixel shader.
 * Element 2 of the matrix is indexed, its x, y and z are kept, and the result is assigned to a
 * newly declared variable that goes on the output Tag.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class SunColorNode
        : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeConnector m_OutputConnector = null;

        public SunColorNode()
            : base("Sun Color")
        {
            // The OnDeserializing hook called here has no body, so the connector built below is
            // the only setup a new node gets.
            Initialize(default(StreamingContext));

            m_OutputConnector = new NodeConnector("", ConnectorType.Output);
            AddConnector(m_OutputConnector);
        }

        [OnDeserializing]
        private void Initialize(StreamingContext context)
        { }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            this.m_Errors.Clear();
            // The Tag is reset before any check, so an update that fails leaves no stale variable
            // on the output.
            m_OutputConnector.Tag = null;

            ShaderVariable lightMatrix = null;
            if (shader == effect.VertexShader)
            {
                lightMatrix = effect.AddVertexLightPropertyMatrix();
            }
            else if (shader == effect.PixelShader)
            {
                lightMatrix = effect.AddPixelLightPropertyMatrix();
            }
            else
            {
                this.m_Errors.Add(new MaterialFragmentNodeError(this, "Can only use SunColorNode in VS or PS"));
                return false;
            }
            ShaderVariable outVariable = func.DeclareVariable(Types.Float3);
            // Index 2 selects the third entry of lightMatrix; the mask keeps x, y and z so the
            // value matches the float3 declared above.
            ShaderVariable processed = func.Mask(func.Index(lightMatrix, func.CreateInt(2)), Components.X, Components.Y, Components.Z, Components.None);
            func.AddCodeLine(func.Equalize(new ShaderVariable(outVariable.Type, outVariable.Code, null), processed).Code);
            m_OutputConnector.Tag = outVariable;
            return true;
        }
    }
}
