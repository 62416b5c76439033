/*
 * Generates pixel-shader code for a three-stop procedural gradient, where a float Value input
 * picks a color between Min, Mid and Max. Mid sits at Mid Position, and each half of the range has
 * its own exponent. UpdateMaterialFragmentNode reads the ShaderVariable on each connector's first
 * connection, falling back to node properties or fixed colors through GetConnectionOrDefault. It
 * then builds two blend factors with ComputeBlendFactor, one over 0 to Mid Position and one over
 * Mid Position to 1. The nested lerp of those factors is written into a newly declared shader
 * variable, which goes on the output connector's Tag for downstream nodes.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
    /// <summary>
    /// Every connector is a data member, so saved connections travel with the node; the properties
    /// below only supply fallbacks for unconnected inputs.
    /// </summary>
    [DataContract]
    public class ColorGradientNode : MaterialFragmentNode
    {
        #region Fields
        [DataMember]
        private NodeConnector m_ValueConnector;
        [DataMember]
        private NodeConnector m_MinConnector;
        [DataMember]
        private NodeConnector m_MidConnector;
        [DataMember]
        private NodeConnector m_MaxConnector;
        [DataMember]
        private NodeConnector m_MinToMidExponentConnector;
        [DataMember]
        private NodeConnector m_MidToMaxExponentConnector;
        [DataMember]
        private NodeConnector m_MidPositionConnector;
        [DataMember]
        private NodeConnector m_ResultConnector;
        #endregion

        #region PreviewProperties
        /// <summary>
        /// Used as the Min-to-Mid exponent only while its connector is unconnected; at exactly 1.0
        /// the pow call is left out of the generated code.
        /// </summary>
        [DataMember]
        public float MinToMidExponent
        {
            get;
            set;
        }
        /// <summary>
        /// Split point fed to both blend factors when the Mid Position connector is unconnected;
        /// default 0.5.
        /// </summary>
        [DataMember]
        public float MidPosition
        {
            get;
            set;
        }
        [DataMember]
        public float MidToMaxExponent
        {
            get;
            set;
        }
        /// <summary>
        /// When true, ComputeBlendFactor uses SmoothStep for both halves instead of the clamped
        /// linear ramp.
        /// </summary>
        [DataMember]
        public bool Smooth
        {
            get;
            set;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Runs the same two initializers the serializer calls, so a new node and a loaded node get
        /// the same defaults and the same set of connectors.
        /// </summary>
        public ColorGradientNode()
            : base("ColorGradient")
        {
            InitializeValueTypes(new System.Runtime.Serialization.StreamingContext());
            InitializeReferenceTypes(new System.Runtime.Serialization.StreamingContext());
        }

        /// <summary>
        /// Runs before stored members are read, so these defaults remain for any property missing
        /// from the saved data.
        /// </summary>
        [OnDeserializing]
        private void InitializeValueTypes(System.Runtime.Serialization.StreamingContext context)
        {
            MinToMidExponent = 1.0f;
            MidPosition = 0.5f;
            MidToMaxExponent = 1.0f;
        }

        /// <summary>
        /// Runs after loading; each connector is created and added only if the stored data did not
        /// supply it, so a load never adds a second connector for the same field.
        /// </summary>
        [OnDeserialized]
        private void InitializeReferenceTypes(System.Runtime.Serialization.StreamingContext context)
        {
            if (m_ValueConnector == null)
            {
                m_ValueConnector = new NodeConnector("Value", ConnectorType.Input);
                m_ValueConnector.Tag = null;
                this.AddConnector(m_ValueConnector);
            }
            if (m_MinConnector == null)
            {
                m_MinConnector = new NodeConnector("Min", ConnectorType.Input);
                m_MinConnector.Tag = null;
                this.AddConnector(m_MinConnector);
            }
            if (m_MidConnector == null)
            {
                m_MidConnector = new NodeConnector("Mid", ConnectorType.Input);
                m_MidConnector.Tag = null;
                this.AddConnector(m_MidConnector);
            }
            if (m_MaxConnector == null)
            {
                m_MaxConnector = new NodeConnector("Max", ConnectorType.Input);
                m_MaxConnector.Tag = null;
                this.AddConnector(m_MaxConnector);
            }
            if (m_MinToMidExponentConnector == null)
            {
                m_MinToMidExponentConnector = new NodeConnector("Min to Mid Exponent", ConnectorType.Input);
                m_MinToMidExponentConnector.Tag = null;
                this.AddConnector(m_MinToMidExponentConnector);
            }
            if (m_MidToMaxExponentConnector == null)
            {
                m_MidToMaxExponentConnector = new NodeConnector("Mid to Max Exponent", ConnectorType.Input);
                m_MidToMaxExponentConnector.Tag = null;
                this.AddConnector(m_MidToMaxExponentConnector);
            }
            if (m_MidPositionConnector == null)
            {
                m_MidPositionConnector = new NodeConnector("Mid Position", ConnectorType.Input);
                m_MidPositionConnector.Tag = null;
                this.AddConnector(m_MidPositionConnector);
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
            m_Errors.Clear();
            m_ResultConnector.Tag = null;
            // Only pixel-side generation is supported; while the vertex shader is generated the
            // node reports an error and its output Tag stays null.
            if (shader == effect.VertexShader)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Can not use ColorGradient node in Vertex Shader"));
                return false;
            }
            else
            {
                ShaderVariable valueInput = null;

                if (m_ValueConnector.Connected)
                { 
                    // Only the first connection is read; a connected input whose upstream Tag is
                    // null or not a ShaderVariable counts as not connected below.
                    valueInput = m_ValueConnector.Connections.First().From.Tag as ShaderVariable;
                }
                
                if (valueInput == null)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Value-input not connected"));
                    return false;
                }
                // Value must be a scalar, while the color inputs read next may be float or float3.
                if (valueInput.Type != Types.Float)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Value-input need to be a float"));
                    return false;
                }

                func.AddCommentLine("Color Gradient (Procedural)");
                ShaderVariable gradient = null;
                // Anything in this block that throws ShaderGenerateException, including the type
                // checks in GetConnectionOrDefault, is turned into a node error by the catch
                // below.
                try
                {
                    bool nochPowConstOne = false;
                    bool nochPowConstZero = false;

                    // Unconnected color stops default to black, mid grey and white; with those,
                    // the linear mode and default exponents, the output is Value clamped to 0..1
                    // in every channel.
                    ShaderVariable minInput = this.GetConnectionOrDefault(m_MinConnector, func.CreateFloat3(0.0f, 0.0f, 0.0f), "Min-input needs to be a float or float3", func);
                    ShaderVariable midInput = this.GetConnectionOrDefault(m_MidConnector, func.CreateFloat3(0.5f, 0.5f, 0.5f), "Mid-input needs to be a float or float3", func);
                    ShaderVariable maxInput = this.GetConnectionOrDefault(m_MaxConnector, func.CreateFloat3(1.0f, 1.0f, 1.0f), "Max-input needs to be a float or float3", func);

                    // Exponent and position fallbacks are scalar properties, and any connected
                    // input whose combined type with that float default is not float is rejected.
                    ShaderVariable minToMidExponentInput = this.GetConnectionOrDefault(m_MinToMidExponentConnector, func.CreateFloat(MinToMidExponent), "Min-exponent needs to be a float", func);
                    ShaderVariable midToMaxExponentInput = this.GetConnectionOrDefault(m_MidToMaxExponentConnector, func.CreateFloat(MidToMaxExponent), "Max-exponent needs to be a float", func);

                    ShaderVariable midInputPosition = this.GetConnectionOrDefault(m_MidPositionConnector, func.CreateFloat(MidPosition), "Mid-position needs to be a float", func);
					
                    // The pow is skipped only for an unconnected constant of exactly 1.0, since a
                    // connected exponent's value is not known while generating.
                    if (!m_MinToMidExponentConnector.Connected && MinToMidExponent == 1.0f)
                    {
                        nochPowConstOne = true;
                    }
                    if (!m_MidToMaxExponentConnector.Connected && MidToMaxExponent == 1.0f)
                    {
                        nochPowConstZero = true;
                    }

                    // With Mid Position 0.5, linear mode and exponents 1, Value 0.25 gives factor1
                    // 0.5 and factor2 clamp(-0.5) = 0, so the result is halfway between Min and
                    // Mid; Value 0.75 gives factor1 1 and factor2 0.5, halfway from Mid to Max.
                    ShaderVariable factor1 = ComputeBlendFactor(valueInput, func.CreateFloat(0.0f), midInputPosition, minToMidExponentInput, nochPowConstOne, func);
                    ShaderVariable factor2 = ComputeBlendFactor(valueInput, midInputPosition, func.CreateFloat(1.0f), midToMaxExponentInput, nochPowConstZero, func);

                    gradient = func.Lerp(func.Lerp(minInput, midInput, factor1), maxInput, factor2);
                }
                catch (ShaderGenerateException e)
                {
                    gradient = null;
                    m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                    return false;
                }

                // The gradient expression is assigned to a freshly declared variable, and that
                // variable rather than the expression becomes the output Tag, so downstream code
                // refers to the stored result by name.
                ShaderVariable result = func.DeclareVariable(gradient.Type);
                ShaderVariable resultAssignment = new ShaderVariable(result.Type, result.Code, result.Code);
                func.AddCodeLine(func.Equalize(resultAssignment, gradient).Code);
                m_ResultConnector.Tag = result;

                return true;
            }
        }

        /// <summary>
        /// Produces one 0..1 blend weight by mapping value from minPosition..maxPosition,
        /// optionally raising it to exponent, and writing it into its own declared shader variable,
        /// which is returned.
        /// </summary>
        private ShaderVariable ComputeBlendFactor(ShaderVariable valueInput, ShaderVariable minPosition, ShaderVariable maxPosition, ShaderVariable exponent, bool canSkipExponent, ShaderFunction func)
        {
            ShaderVariable factor;
            if (Smooth)
            {
                factor = func.SmoothStep(valueInput, minPosition, maxPosition);
            }
            else
            {
                // Linear mode normalizes then clamps: with minPosition 0.5, maxPosition 1 and
                // value 0.6 this gives (0.6 - 0.5) / 0.5 = 0.2, and values outside the range clamp
                // to 0 or 1.
                ShaderVariable fac1 = func.Subtract(maxPosition, minPosition);
                ShaderVariable fac2 = func.Divide(func.Subtract(valueInput, minPosition), fac1);
                factor = func.Clamp(fac2, func.CreateFloat(0.0f), func.CreateFloat(1.0f));
            }

            // canSkipExponent comes from the caller's check for an unconnected exponent of 1.0.
            if (!canSkipExponent)
            {
                factor = func.Power(factor, exponent);
            }

            //exponent of 1.0 might be optimized by compiler, causing a texture fetch failure
            //this is a workaround for that
            ShaderVariable facResult = func.DeclareVariable(factor.Type);
            // The left-hand side of the assignment is built from the declared variable's type and
            // code.
            ShaderVariable facResultAssignment = new ShaderVariable(facResult.Type, facResult.Code, facResult.Code);
            func.AddCodeLine(func.Equalize(facResultAssignment, factor).Code);
            return facResult;
        }

        /// <summary>
        /// Returns the ShaderVariable on the connector's first connection, or defaultValue when
        /// unconnected or when the upstream Tag is not a ShaderVariable; throws
        /// ShaderGenerateException with errorMessage when the type check fails.
        /// </summary>
        private ShaderVariable GetConnectionOrDefault(NodeConnector connector, ShaderVariable defaultValue, string errorMessage, ShaderFunction func)
        {
            ShaderVariable value = null;
            if (connector.Connected)
            { 
                value = connector.Connections.First().From.Tag as ShaderVariable;
            }
            if (value == null)
            {
                value = defaultValue;
            }

            // The default's type sets the rule: a float default requires a float result type,
            // while a float3 default rejects only combinations that GetResultType reports as None.
            Types resultType = func.GetResultType(value, defaultValue);
            if(resultType == Types.None || (defaultValue.Type == Types.Float && resultType != Types.Float))
            {
                throw new ShaderGenerateException(errorMessage);
            }

            return value;
        }

        #endregion
    }
}
