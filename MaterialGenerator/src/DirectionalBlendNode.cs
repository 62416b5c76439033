/*
 * Generates shader code for a material graph node that turns the angle between a surface normal
 * and a direction into a blend factor between 0 and 1. The constructor creates the five connectors
 * and registers them. UpdateMaterialFragmentNode reads the shader variables tagged on the upstream
 * connectors and validates their presence and dimensions. It then emits the dot product, the range
 * mapping and the output declaration into the given ShaderFunction. The declared variable is
 * published on the result connector for downstream nodes.
 */
using System.Linq;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    /// <summary>
    /// Outputs a 0..1 factor showing how far the normal faces along Direction, mapped between Start
    /// and End.
    /// </summary>
    [DataContractAttribute]
    public class DirectionalBlendNode : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeGraph.NodeConnector m_DirectionConnector = null;
        [DataMemberAttribute]
        private NodeGraph.NodeConnector m_NormalConnector = null;
        [DataMemberAttribute]
        private NodeGraph.NodeConnector m_StartConnector = null;
        [DataMemberAttribute]
        private NodeGraph.NodeConnector m_EndConnector = null;
        [DataMemberAttribute]
        private NodeGraph.NodeConnector m_ResultConnector = null;

        /// <summary>
        /// Initialize must run before AddConnector, because the connector fields stay null until it
        /// assigns them.
        /// </summary>
        public DirectionalBlendNode() : base("Directional Blend")
        {
            this.Initialize(new StreamingContext());

            this.AddConnector(m_DirectionConnector);
            this.AddConnector(m_NormalConnector);
            this.AddConnector(m_StartConnector);
            this.AddConnector(m_EndConnector);
            this.AddConnector(m_ResultConnector);
        }

        /// <summary>
        /// Connectors are rebuilt before deserializing and then replaced by the stored instances.
        /// </summary>
        [OnDeserializing]
        private void Initialize(StreamingContext context)
        {
            m_DirectionConnector = new NodeGraph.NodeConnector("Direction", NodeGraph.ConnectorType.Input);
            m_NormalConnector = new NodeGraph.NodeConnector("Normal", NodeGraph.ConnectorType.Input);
            m_StartConnector = new NodeGraph.NodeConnector("Start", NodeGraph.ConnectorType.Input);
            m_EndConnector = new NodeGraph.NodeConnector("End", NodeGraph.ConnectorType.Input);
            m_ResultConnector = new NodeGraph.NodeConnector("", NodeGraph.ConnectorType.Output);
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();
            // The output tag is cleared first, so every early return leaves downstream nodes
            // seeing null rather than a variable from an earlier update.
            m_ResultConnector.Tag = null;

            ShaderVariable direction = null;
            ShaderVariable normal = null;
            ShaderVariable start = null;
            ShaderVariable end = null;

            if (m_DirectionConnector.Connected)
            {
                // Only the first connection is read. The tag is cast with as, so a source whose
                // tag is not a ShaderVariable counts the same as an unconnected input.
                direction = m_DirectionConnector.Connections.First().From.Tag as ShaderVariable;
            }
            if (m_NormalConnector.Connected)
            {
                normal = m_NormalConnector.Connections.First().From.Tag as ShaderVariable;
            }
            if (m_StartConnector.Connected)
            {
                start = m_StartConnector.Connections.First().From.Tag as ShaderVariable;
            }
            if (m_EndConnector.Connected)
            {
                end = m_EndConnector.Connections.First().From.Tag as ShaderVariable;
            }

            // Missing inputs are all collected before returning, so the user sees every error at
            // once.
            if (direction == null)
            {
                // Normal is optional and gets no error here; a missing Normal falls back to the
                // stage world normal further down.
                m_Errors.Add(new MaterialFragmentNodeError(this, "Direction-input not connected"));
            }

            if (start == null)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Start-input not connected"));
            }

            if (end == null)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "End-input not connected"));
            }

            if (m_Errors.Count > 0)
            {
                return false;
            }

            // Dimensions are checked only after the null checks, since GetVectorDimension is
            // called on direction, start and end.
            if (func.GetVectorDimension(direction) != 3)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Direction-input needs to be a Vector3 value"));
            }

            // Normal is checked only when present, because a null normal is valid at this point.
            if (normal != null && func.GetVectorDimension(normal) != 3)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Normal-input needs to be a Vector3 value"));
            }

            if (func.GetVectorDimension(start) != 1)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Start-input needs to be a Scalar value"));
            }

            if (func.GetVectorDimension(end) != 1)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "End-input needs to be a Scalar value"));
            }

            if (m_Errors.Count > 0)
            {
                return false;
            }

            try
            {
                ShaderVariable worldNormal;
                // Without a Normal input, the normalised world normal of the current stage is
                // used.
                if (normal != null)
                {
                    worldNormal = normal;
                }
                else
                {
                    ShaderVariable worldNormalVariable = null;

                    // The shader is compared by reference with the effect's two stages. Any other
                    // shader leaves worldNormalVariable null and produces the error below.
                    if (shader == effect.VertexShader)
                    {
                        worldNormalVariable = effect.AddVertexWorldNormalNormalized();
                    }
                    else if (shader == effect.PixelShader)
                    {
                        worldNormalVariable = effect.AddPixelWorldNormalNormalized();
                    }

                    if (worldNormalVariable == null)
                    {
                        m_Errors.Add(new MaterialFragmentNodeError(this, "Can only add world normal in Vertex Shader or Pixel Shader"));
                        return false;
                    }
                    // The stage's normal variable goes through func.AddInputParameter, and the
                    // value it returns is the one used in the dot product.
                    worldNormal = func.AddInputParameter(worldNormalVariable);
                }

                // The dot product of two unit vectors lies in -1..1; a normal supplied through the
                // input is used as given.
                ShaderVariable blendValue = func.Dot(worldNormal, direction);
                // Start and End in 0..1 are mapped to dot values by -(2x - 1): Start 0 gives 1,
                // Start 1 gives -1.
                ShaderVariable minBlendValue = func.Negate(func.Subtract(func.Multiply(start, func.CreateFloat(2.0f)), func.CreateFloat(1.0f)));
                ShaderVariable maxBlendValue = func.Negate(func.Subtract(func.Multiply(end, func.CreateFloat(2.0f)), func.CreateFloat(1.0f)));
                // (dot - max) / (min - max + 1e-4); the epsilon keeps the divisor non-zero when
                // Start equals End. With Start 0, End 1 and dot 0 the result is about 0.5.
                ShaderVariable normalBlendValue = func.Divide(func.Subtract(blendValue, maxBlendValue), func.Subtract(minBlendValue, func.Subtract(maxBlendValue, func.CreateFloat(1e-4f))));

                // A dot value past the mapped Start gives a ratio above 1, and one past the mapped
                // End gives a ratio below 0. For example, Start 0.25 and End 0.75 give min 0.5 and
                // max -0.5, so a dot of 1 yields about 1.5 before this step.
                normalBlendValue = func.Saturate(normalBlendValue);

                // A float variable is declared in the function, and the assignment line from
                // Equalize is then appended after it. The declaration comes first so the
                // assignment can refer to it.
                ShaderVariable destVariable = func.DeclareVariable(Types.Float);
                ShaderVariable destFloat = new ShaderVariable(destVariable.Type, destVariable.Code, destVariable.Code);
                func.AddCodeLine(func.Equalize(destFloat, normalBlendValue).Code);

                // The declared variable, not the expression, is published, so downstream nodes
                // refer to a single computed value.
                m_ResultConnector.Tag = destVariable;

                return true;
            }
            catch
            {
                // Any exception thrown during code generation is reported as this one error. The
                // result tag then stays null from the reset at the start.
                m_Errors.Add(new MaterialFragmentNodeError(this, "Can not calculate blend value!"));

                return false;
            }
        }
    }
}
