/*
 * Offsets texture coordinates along the tangent-space view direction by an amount derived from a
 * height sample, and runs in pixel shaders only. Each update copies upstream tags onto the input
 * connectors. It then falls back to texture coordinate set 0 when UV is unwired, and requires a
 * float height input. Finally it assigns uv plus the computed offset to a declared float2, which
 * becomes the output tag.
 */
using System.Linq;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    [DataContractAttribute]
    public class ParallaxNode : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeGraph.NodeConnector m_UVConnector;
        [DataMemberAttribute]
        private NodeGraph.NodeConnector m_HeightConnector;
        [DataMemberAttribute]
        private NodeGraph.NodeConnector m_ResultConnector = null;

        /// <summary>
        /// Scales the height into a UV offset. The offset is centred, so a height of 0.5 produces
        /// no shift.
        /// </summary>
        [DataMemberAttribute]
        public float HeightRatio {get; set;}

        public ParallaxNode() : base("Parallax")
        {
            // Applies the HeightRatio default by calling the deserializing hook directly.
            this.Initialize(new StreamingContext());

            m_UVConnector = new NodeGraph.NodeConnector("UV", NodeGraph.ConnectorType.Input);
            m_UVConnector.Tag = null;

            m_HeightConnector = new NodeGraph.NodeConnector("Height", NodeGraph.ConnectorType.Input);
            m_HeightConnector.Tag = null;

            m_ResultConnector = new NodeGraph.NodeConnector("", NodeGraph.ConnectorType.Output);
            m_ResultConnector.Tag = null;

            this.AddConnector(m_UVConnector);
            this.AddConnector(m_HeightConnector);
            this.AddConnector(m_ResultConnector);
        }

        [OnDeserializing]
        private void Initialize(StreamingContext context)
        {
            HeightRatio = 0.02f;
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            // Cleared first, so every failed check below leaves the output without a variable.
            m_ResultConnector.Tag = null;

            m_Errors.Clear();

            if (shader == effect.VertexShader)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Can not use Parallax node in Vertex Shader"));
                return false;
            }

            // Stores each input's upstream tag on the input connector itself, or null when the
            // input is unwired. The reads below use these stored tags.
            foreach (NodeGraph.NodeConnector inputConnector in this.Inputs)
            {
                if (inputConnector.Connected)
                {
                    inputConnector.Tag = inputConnector.Connections.ElementAt(0).From.Tag;
                }
                else
                {
                    inputConnector.Tag = null;
                }
            }

            ShaderVariable uv = m_UVConnector.Tag as ShaderVariable;
            ShaderVariable height = m_HeightConnector.Tag as ShaderVariable;

            // An unwired UV defaults to the pixel texture coordinates of set 0, brought into the
            // function as an input parameter.
            if (uv == null)
            {
                ShaderVariable defaultUV = effect.AddPixelTexCoords(0);

                uv = func.AddInputParameter(defaultUV);
            }
            else if (uv.Type != Types.Float && uv.Type != Types.Float2)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "UV-input needs to be a Float or a Vector 2 value"));
                return false;
            }

            // Unlike UV, the height has no default: an unwired height stops the update with an
            // error.
            if (height == null)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Height-input not connected"));
                return false;
            }
            else if (height.Type != Types.Float)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Height-input needs to be a Float"));
                return false;
            }

            // The tangent-space view vector supplies the direction the UV offset follows.
            ShaderVariable pixelTangentViewVariable = effect.AddPixelTangentView();
            ShaderVariable pixelTangentView = func.AddInputParameter(pixelTangentViewVariable);

            ShaderVariable heightRatio = func.CreateFloat(HeightRatio);
            ShaderVariable halfHeightRatio = func.CreateFloat(0.5f * HeightRatio);

            // height * ratio - ratio / 2 maps a height in [0,1] to [-ratio/2, ratio/2]. With a
            // ratio of 0.02, height 1 gives 0.01 and height 0 gives -0.01.
            ShaderVariable height1 = func.Multiply(height, heightRatio);
            height1 = func.Subtract(height1, halfHeightRatio);

            ShaderVariable viewX = func.Mask(pixelTangentView, Components.X, Components.None, Components.None, Components.None);
            ShaderVariable viewZ = func.Mask(pixelTangentView, Components.Z, Components.None, Components.None, Components.None);

            // The 2D direction is view x paired with negated view z. For example, a height term of
            // 0.01 with a view of (0.6, y, 0.8) gives an offset of (0.006, -0.008).
            ShaderVariable offset = func.Multiply(height1, func.CreateVec2FromScalarAndScalar(viewX, func.Negate(viewZ)));

            // The sum is stored in a declared float2, so consumers reference a named variable
            // rather than the whole expression.
            ShaderVariable resultVariable = func.DeclareVariable(Types.Float2);
            ShaderVariable result = new ShaderVariable(resultVariable.Type, resultVariable.Code, null);
            ShaderVariable resutlValue = func.Add(uv, offset);
            func.AddCodeLine(func.Equalize(result, resutlValue).Code);

            m_ResultConnector.Tag = resultVariable;

            return true;
        }
    }
}
