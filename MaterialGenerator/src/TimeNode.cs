/*
 * Outputs a time value taken from the x component of a float4 global constant, optionally scaled
 * by a speed. The constant is registered with the vertex or pixel shader currently being
 * generated. When a Speed input is wired, or the Speed property is not 1, the product is assigned
 * to a declared variable; otherwise the masked x is passed through unchanged. Connectors are
 * created by the constructor and, after deserialization, for any connector field the stream left
 * null.
 */
using NodeGraph;
using System.Linq;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    [DataContractAttribute]
    public class TimeNode : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeConnector m_OutputConnector = null;
        [DataMemberAttribute]
        private NodeConnector m_SpeedInputConnector = null;

        /// <summary>
        /// Used only when the Speed input is unwired; a wired input overrides it.
        /// </summary>
        [DataMemberAttribute]
        public float Speed { get; set; }

        public TimeNode() : base("Time")
        {
            this.InitializeValueTypes(new StreamingContext());
            this.InitializeReferenceTypes(new StreamingContext());
        }

        /// <summary>
        /// Runs before members are read, so 1.0 stays only when the stream supplies no Speed.
        /// </summary>
        [OnDeserializing]
        private void InitializeValueTypes(StreamingContext context)
        {
            this.Speed = 1.0f;
        }

        /// <summary>
        /// Creates a connector only when its field is still null after reading, so connectors
        /// restored from the stream are not added again here.
        /// </summary>
        [OnDeserialized]
        private void InitializeReferenceTypes(StreamingContext context)
        {
            if (m_SpeedInputConnector == null)
            {
                m_SpeedInputConnector = new NodeConnector("Speed", ConnectorType.Input);
                this.AddConnector(m_SpeedInputConnector);
            }
            if (m_OutputConnector == null)
            {
                m_OutputConnector = new NodeGraph.NodeConnector("", ConnectorType.Output);
                this.AddConnector(m_OutputConnector);
            }
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();

            ShaderVariable speedVariable = null;
            if (m_SpeedInputConnector.Connected)
            {
                speedVariable = m_SpeedInputConnector.Connections.First().From.Tag as ShaderVariable;
            }

            // Refers to the global_Data constant by name; the code below registers it with the
            // shader instead of declaring it in the function.
            ShaderVariable dataVariable = new ShaderVariable(Types.Float4, "global_Data", null);
            // A shader that is neither the effect's vertex nor pixel shader gets no registration,
            // but the masked reference is still produced.
            if (shader == effect.VertexShader)
            {
                shader.AddVertexGlobalConstants(dataVariable);
            }
            else if (shader == effect.PixelShader)
            {
                shader.AddPixelGlobalConstants(dataVariable);
            }
            // just the x-component is used for time
            ShaderVariable timeMaskedVariable = func.Mask(dataVariable, Components.X, Components.None, Components.None, Components.None);
            ShaderVariable timeScaledVariable = null;

            try
            {
                // Skips the multiply when it would be by 1.0. For example, Speed 2 with the input
                // unwired emits x * 2.0, while Speed 1 unwired returns x directly.
                if (this.Speed != 1.0f || speedVariable != null)
                {
                    ShaderVariable speed = speedVariable;
                    if (speed == null)
                    {
                        speed = func.CreateFloat(this.Speed);
                    }
                    var timeScaled = func.Multiply(timeMaskedVariable, speed);

                    timeScaledVariable = func.DeclareVariable(timeScaled.Type);
                    ShaderVariable timeScaledHandle = new ShaderVariable(timeScaledVariable.Type, timeScaledVariable.Code, null);
                    func.AddCodeLine(func.Equalize(timeScaledHandle, timeScaled).Code);
                }
            }
            catch (ShaderGenerateException e)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            // Downstream nodes receive either the scaled variable or the raw masked x.
            m_OutputConnector.Tag = timeScaledVariable != null ? timeScaledVariable : timeMaskedVariable;

            return true;
        }
    }
}
