/*
 * Graph node that computes pow(1 - saturate(dot(normal, view)), power) in the pixel shader. Update
 * copies upstream tags into the Normal and Power inputs. When an input is unconnected it falls
 * back to a float3 (0, 1, 0) normal or to the Power property. After type-checking both, it takes
 * the tangent-space view from the effect as a function parameter and writes the expression into a
 * new temporary published on the output Tag. The connectors and the default power are set up by
 * serialization callbacks, which the constructor also calls.
 */
using System;
using System.Linq;
using NodeGraph;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    [DataContractAttribute]
    public class FresnelNode : MaterialFragmentNode
    {
        /// <summary>
        /// Defaults to 3.0 in InitializeValueTypes and is used only when the Power input carries no
        /// variable.
        /// </summary>
        private float m_Power;

        [DataMemberAttribute]
        public float Power
        {
            get { return m_Power; }

            set
            {
                m_Power = value;
            }
        }
         
        [DataMemberAttribute]
        private NodeConnector m_NormalConnector;

        [DataMemberAttribute]
        private NodeConnector m_PowerConnector;

        [DataMemberAttribute]
        private NodeConnector m_OutputConnector;

        public FresnelNode()
            : base("Fresnel")
        {
            this.InitializeValueTypes(default(System.Runtime.Serialization.StreamingContext));
            this.InitializeReferenceTypes(default(System.Runtime.Serialization.StreamingContext));
        }

        /// <summary>
        /// DataContractSerializer skips constructors, so this runs before members are read and sets
        /// a default that stored data then overwrites.
        /// </summary>
        [OnDeserializing]
        private void InitializeValueTypes(StreamingContext context)
        {
            Power = 3.0f;
        }

        /// <summary>
        /// After deserialization, any connector field still null is created and registered. When
        /// called from the constructor, all three are null and are built here.
        /// </summary>
        [OnDeserialized]
        private void InitializeReferenceTypes(StreamingContext context)
        {
            if (null == m_NormalConnector)
            {
                m_NormalConnector = new NodeConnector("Normal", ConnectorType.Input);
                m_NormalConnector.Tag = null;
                base.AddConnector(m_NormalConnector);
            }
            if (null == m_PowerConnector)
            {
                m_PowerConnector = new NodeConnector("Power", ConnectorType.Input);
                m_PowerConnector.Tag = null;
                base.AddConnector(m_PowerConnector);
            }
            if (null == m_OutputConnector)
            {
                m_OutputConnector = new NodeConnector("", ConnectorType.Output);
                m_OutputConnector.Tag = null;
                base.AddConnector(m_OutputConnector);
            }
            
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();

            // Only the vertex shader is rejected; the view below always comes from
            // AddPixelTangentView.
            if (shader == effect.VertexShader)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Can not use Fresnel node in Vertex Shader"));
                return false;
            }

            m_NormalConnector.Tag = null;
            m_PowerConnector.Tag = null;
            m_OutputConnector.Tag = null;

            // Tags were cleared just above, so an unconnected input keeps null and takes its
            // default below.
            foreach (NodeConnector c in Inputs)
            {
                if (c.Connected)
                {
                    c.Tag = c.Connections.ElementAt(0).From.Tag;
                }
            }

            ShaderVariable normalVar = m_NormalConnector.Tag as ShaderVariable;
            ShaderVariable powerVar = m_PowerConnector.Tag as ShaderVariable;


            ShaderVariable normal;
            ShaderVariable power;

            if (null != normalVar)
            {
                normal = normalVar;
            }
            else
            {
                normal = func.CreateFloat3(0, 1, 0);
            }

            if (null != powerVar)
            {
                power = powerVar;
            }
            else
            {
                power = func.CreateFloat(Power);
            }

            // A connected input is checked too, so a float4 normal or a float2 power is rejected.
            if (normal.Type != Types.Float3)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Normal-input has to be a Vector3"));
                return false;
            }
            if (power.Type != Types.Float)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Power-input has to be a Float value"));
                return false;
            }


            ShaderVariable view = effect.AddPixelTangentView();
            ShaderVariable viewNormal = func.AddInputParameter(view);


            ShaderVariable expression = func.Dot(normal, viewNormal);

            // Example with the default power of 3: a dot of 0.5 saturates to 0.5, 1 - 0.5 = 0.5,
            // and 0.5 cubed is 0.125. A dot of 1 or more gives 0.
            expression = func.Saturate(expression);

            expression = func.Subtract(func.CreateFloat(1), expression);

            expression = func.Power(expression, power);
            ShaderVariable tmpVariable = func.DeclareVariable(expression.Type);
            ShaderVariable parameter = new ShaderVariable(tmpVariable.Type, tmpVariable.Code, tmpVariable.Code);

            func.AddCodeLine(func.Equalize(parameter, expression).Code);

            m_OutputConnector.Tag = tmpVariable;

            return true;
        }
    }
}
