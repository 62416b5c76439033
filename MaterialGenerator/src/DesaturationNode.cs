/*
 * Generates shader code that blends a color toward its luminance. The dot product of Value with
 * three weight properties gives a grey level, and Fraction lerps from that grey at 0 back to the
 * original Value at 1. UpdateMaterialFragmentNode first copies the upstream Tag of every input's
 * first connection onto the input connector's own Tag, then reads Value and Fraction from those
 * Tags. The result is stored in a newly declared variable whose name is placed on the output Tag.
 */
using System;
using System.Linq;
using System.Drawing.Design;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class DesaturationNode : MaterialFragmentNode
    {
        #region Fields
        [DataMember]
        private NodeConnector m_ValueConnector;
        [DataMember]
        private NodeConnector m_FractionConnector;
        [DataMember]
        private NodeConnector m_ResultConnector;
        #endregion

        #region PreviewProperties
        /// <summary>
        /// Red weight of the luminance dot product; the default weights sum to 0.2126 + 0.7152 +
        /// 0.0722 = 1.0, so an input with equal channels keeps its level.
        /// </summary>
        [DataMember]
        public float LuminanceFactorR
        {
            get;
            set;
        }
        [DataMember]
        public float LuminanceFactorG
        {
            get;
            set;
        }
        [DataMember]
        public float LuminanceFactorB
        {
            get;
            set;
        }
        #endregion

        #region Constructor
        public DesaturationNode()
            : base("Desaturation")
        {
            InitializeValueTypes(new System.Runtime.Serialization.StreamingContext());
            InitializeReferenceTypes(new System.Runtime.Serialization.StreamingContext());
        }

        /// <summary>
        /// Runs before stored members are read, so saved data without these weights keeps the
        /// defaults.
        /// </summary>
        [OnDeserializing]
        private void InitializeValueTypes(System.Runtime.Serialization.StreamingContext context)
        {
            LuminanceFactorR = 0.2126f;
            LuminanceFactorG = 0.7152f;
            LuminanceFactorB = 0.0722f;
        }
        
        [OnDeserialized]
        private void InitializeReferenceTypes(System.Runtime.Serialization.StreamingContext context)
        {
            if (m_ValueConnector == null)
            {
                m_ValueConnector = new NodeConnector("Value", ConnectorType.Input);
                m_ValueConnector.Tag = null;
                this.AddConnector(m_ValueConnector);
            }
            if (m_FractionConnector == null)
            {
                m_FractionConnector = new NodeConnector("Fraction", ConnectorType.Input);
                m_FractionConnector.Tag = null;
                this.AddConnector(m_FractionConnector);
            }
            if (m_ResultConnector == null)
            {
                m_ResultConnector = new NodeConnector("", ConnectorType.Output);
                m_ResultConnector.Tag = null;
                this.AddConnector(m_ResultConnector);
            }
        }

        #endregion

        #region Update
        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_ResultConnector.Tag = null;
            m_Errors.Clear();
            // Every input Tag is refreshed on each update, and set to null when unconnected, so a
            // value from an earlier connection cannot linger.
            foreach (NodeConnector input in this.Inputs)
            {
                if (input.Connected)
                { 
                    input.Tag = input.Connections.ElementAt<NodeConnection>(0).From.Tag;
                }
                else
                { 
                    input.Tag = null;
                }
            }
            ShaderVariable valueInput = m_ValueConnector.Tag as ShaderVariable;
            if (valueInput == null)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Value-input not connected"));
            }
            // Fraction is not checked when Value is missing, so at most one input error is
            // reported per update.
            if (valueInput == null)
            {
                return false;
            }
            ShaderVariable fractionInput = m_FractionConnector.Tag as ShaderVariable;
            if (fractionInput == null)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Fraction-input not connected"));
            }
            if (fractionInput == null)
            {
                return false;
            }

            // The weights are emitted as a float3 constant; there is no connector for them.
            ShaderVariable v3Luminance = func.CreateFloat3(LuminanceFactorR, LuminanceFactorG, LuminanceFactorB);
            ShaderVariable desaturated = null;
            try
            {
                // Taking Lerp as a + t * (b - a), Value (1, 0, 0) and Fraction 0.5 give a grey of
                // 0.2126 and a result of (0.6063, 0.1063, 0.1063).
                desaturated = func.Lerp(func.Dot(valueInput, (v3Luminance)), valueInput, fractionInput);
            }
            catch (ShaderGenerateException e)
            {
                desaturated = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            ShaderVariable resultVariable = func.DeclareVariable(desaturated.Type);
            string equalsCode = func.Equalize(new ShaderVariable(resultVariable.Type, resultVariable.Code, resultVariable.Code), desaturated).Code;
            func.AddCodeLine(equalsCode);
            this.m_ResultConnector.Tag = resultVariable;
            return true;
        }

        #endregion
    }
}
