/*
 * Builds a reflection vector from the tangent-space view vector and an optional normal. The
 * constructor reuses the serializer hooks to create the Normal input and the output connector when
 * they are absent. UpdateMaterialFragmentNode copies the upstream variable onto the Normal
 * connector's Tag and fetches the view vector for the current shader as a parameter of func. It
 * falls back to (0, 1, 0) when no normal is supplied, emits the reflection into a new float3 and
 * publishes that float3 on the output Tag.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class ReflectionVectorNode
        : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeConnector m_NormalConnector = null;
        [DataMemberAttribute]
        private NodeConnector m_OutputConnector = null;

        public ReflectionVectorNode()
            : base("ReflectionVector")
        {
            InitializeValueTypes(default(StreamingContext));
            InitializeReferenceTypes(default(StreamingContext));
        }
        
        [OnDeserializing]
        private void InitializeValueTypes(StreamingContext context)
        { }

        [OnDeserialized]
        private void InitializeReferenceTypes(StreamingContext context)
        {
            if (this.m_NormalConnector == null)
            {
                this.m_NormalConnector = new NodeConnector("Normal", ConnectorType.Input);
                this.m_NormalConnector.Tag = null;
                this.AddConnector(m_NormalConnector);
            }
            if (this.m_OutputConnector == null)
            {
                this.m_OutputConnector = new NodeConnector("", ConnectorType.Output);
                this.m_OutputConnector.Tag = null;
                this.AddConnector(m_OutputConnector);
            }
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();
            if (m_NormalConnector.Connected)
            {
                // Only the first connection counts; its source Tag is copied as is, and a value
                // that is not a ShaderVariable is later handled like a missing input.
                m_NormalConnector.Tag = m_NormalConnector.Connections.ElementAt(0).From.Tag;
            }
            else
            {
                m_NormalConnector.Tag = null;
            }

            ShaderVariable tangentViewVariable = null;
            if (shader == effect.VertexShader)
            {
                tangentViewVariable = effect.AddVertexTangentView();
            }
            else if (shader == effect.PixelShader)
            {
                tangentViewVariable = effect.AddPixelTangentView();
            }
            else
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Can only use ReflectionVector node in VS or PS"));
                return false;
            }
            tangentViewVariable = func.AddInputParameter(tangentViewVariable);

            ShaderVariable normalVariable = null;
            ShaderVariable normalValue = m_NormalConnector.Tag as ShaderVariable;
            if (normalValue != null)
            {
                // Only a float3 normal is accepted; any other type fails the update before code is
                // emitted or the output Tag is set.
                if (normalValue.Type != Types.Float3)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Normal-input has to be a Vector3"));
                    return false;
                }
                normalVariable = normalValue;
            }
            else
            {
                normalVariable = func.CreateFloat3(0.0f, 1.0f, 0.0f);
            }

            ShaderVariable resultVariable = func.DeclareVariable(Types.Float3);
            ShaderVariable resultVariableMask = new ShaderVariable(resultVariable.Type, resultVariable.Code, null);

            // Computes -V + 2 * dot(V, N) * N, the reflection of V about N. For example, V = (0.6,
            // 0.8, 0) and N = (0, 1, 0) give a dot of 0.8 and 2 * 0.8 * N = (0, 1.6, 0), so the
            // result is (-0.6, 0.8, 0).
            ShaderVariable result = func.Add(func.Negate(tangentViewVariable), func.Multiply(func.CreateFloat(2.0f), func.Multiply(func.Dot(tangentViewVariable, normalVariable), normalVariable)));
            func.AddCodeLine(func.Equalize(resultVariableMask, result).Code);
            m_OutputConnector.Tag = resultVariable;

            return true;
        }
    }
}
