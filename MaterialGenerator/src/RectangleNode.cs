/*
 * Graph node that emits a rectangular pulse: two Step calls around the band Center ± Width/2,
 * scaled by Height. Height, Center and Width each come from their input connector when connected,
 * and otherwise from the matching property as a float constant. The constructor and the serializer
 * hooks share the same two initialisers, so defaults and connectors exist for new nodes and for
 * loaded ones alike. UpdateMaterialFragmentNode checks type compatibility at each stage before
 * publishing a declared result variable on the output Tag.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using NodeGraph;

namespace MaterialGenerator {
    [DataContract]
    public class RectangleNode : MaterialFragmentNode {
        [DataMember]
        NodeConnector m_ValueConnector;
        [DataMember]
        NodeConnector m_HeightConnector;
        [DataMember]
        NodeConnector m_CenterConnector;
        [DataMember]
        NodeConnector m_WidthConnector;
        [DataMember]
        NodeConnector m_ResultConnector;

        [DataMember]
        public float Height { get; set; }

        [DataMember]
        public float Center { get; set; }

        [DataMember]
        public float Width { get; set; }

       public RectangleNode() : base("Rectangle") {
            InitializeValueTypes(new StreamingContext());
            InitializeReferenceTypes(new StreamingContext());
        }

        /// <summary>
        /// This runs before member data is read, because the data contract serializer does not run
        /// the constructor. Properties missing from stored data therefore keep the defaults 1, 0
        /// and 1.
        /// </summary>
        [OnDeserializing]
        void InitializeValueTypes(StreamingContext context) {
            Height = 1;
            Center = 0;
            Width = 1;
        }

        /// <summary>
        /// This runs after member data is read. Any connector absent from the stored data is
        /// created and added, and connectors that were stored are kept as they are.
        /// </summary>
        [OnDeserialized]
        void InitializeReferenceTypes(StreamingContext context) {
            if (m_ValueConnector == null) 
			{
                m_ValueConnector = new NodeConnector("Value", ConnectorType.Input);
                AddConnector(m_ValueConnector);
            }
            
			if (m_HeightConnector == null) 
			{
                m_HeightConnector = new NodeConnector("Height", ConnectorType.Input);
                AddConnector(m_HeightConnector);
            }
            
			if (m_CenterConnector == null) 
			{
                m_CenterConnector = new NodeConnector("Center", ConnectorType.Input);
                AddConnector(m_CenterConnector);
            }
            
			if (m_WidthConnector == null) 
			{
                m_WidthConnector = new NodeConnector("Width", ConnectorType.Input);
                AddConnector(m_WidthConnector);
            }

            if (m_ResultConnector == null)
			{
                m_ResultConnector = new NodeConnector("", ConnectorType.Output);
                AddConnector(m_ResultConnector);
            }
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func) {
            m_Errors.Clear();
            ShaderVariable value = null;
            ShaderVariable height = null;
            ShaderVariable center = null;
            ShaderVariable width = null;

            // Inputs are read straight from the first upstream connection's Tag; only Value is
            // mandatory.
            if (m_ValueConnector.Connected) {
                value = m_ValueConnector.Connections.First().From.Tag as ShaderVariable;
            }

            if (m_HeightConnector.Connected) {
                height = m_HeightConnector.Connections.First().From.Tag as ShaderVariable;
            }

            if (m_CenterConnector.Connected) {
                center = m_CenterConnector.Connections.First().From.Tag as ShaderVariable;
            }

            if (m_WidthConnector.Connected) {
                width = m_WidthConnector.Connections.First().From.Tag as ShaderVariable;
            }

            if (value == null) {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Value-input not connected"));
                return false;
            }

            ShaderVariable useHeight;
            if (height != null) {
                useHeight = height;
            } else {
                useHeight = func.CreateFloat(Height);
            }

            ShaderVariable useCenter;
            if (center != null) {
                useCenter = center;
            } else {
                useCenter = func.CreateFloat(Center);
            }

            ShaderVariable useWidth;
            if (width != null) {
                useWidth = width;
            } else {
                useWidth = func.CreateFloat(Width);
            }

            ShaderVariable rectangleResult = null;
            try {

                // Width and Center must be combinable. A result of Types.None from GetResultType
                // means no valid result type, and the error names both types.
                if (func.GetResultType(useWidth, useCenter) == Types.None) {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Can not use Width-input of type " + useWidth.Type + " with Center-input of type " + useCenter.Type));
                    return false;
                }
            
                // Half the width sets the band edges: GreaterThan holds the upper edge and
                // LowerThan the lower edge. For example, Center 0 and Width 1 give 0.5 and -0.5.
                ShaderVariable actualWidth = func.Multiply(useWidth, func.CreateFloat(0.5f));
                ShaderVariable GreaterThan = func.Add(useCenter, actualWidth);
                ShaderVariable LowerThan = func.Subtract(useCenter, actualWidth);

                if (func.GetResultType(GreaterThan, value) == Types.None) {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Can not use Width-input of type " + useWidth.Type + " and Center-input of type " + useCenter.Type + " with Value-input of type " + value.Type));
                    return false;
                }

                // The pulse is the product of two factors: Step against the lower edge, and one
                // minus Step against the upper edge. If Step yields 1 once Value reaches its edge,
                // then with edges -0.5 and 0.5, Value 0.2 gives 1 × (1 − 0) = 1 and Value 0.7
                // gives 1 × (1 − 1) = 0.
                ShaderVariable isGreaterThan = func.Step(LowerThan, value);
                ShaderVariable isLowerThan = func.Subtract(func.CreateFloat(1.0f), func.Step(GreaterThan, value));

                rectangleResult = func.Multiply(isGreaterThan, isLowerThan);

                // Height must combine with the pulse type; when the pulse is not a Float, the
                // message also allows a scalar Float.
                if (func.GetResultType(rectangleResult, useHeight) == Types.None) {
                    string message = "Height-input type must be of type " + rectangleResult.Type;
                    if (rectangleResult.Type != Types.Float) {
                        message += " or of type Float";
                    }
                    m_Errors.Add(new MaterialFragmentNodeError(this, message));
                    return false;
                }

                // The multiply is skipped only when Height is unconnected and the property is
                // exactly 1, since scaling by 1 leaves the pulse unchanged; a Height of 2 doubles
                // it.
                if (height != null || Height != 1) {
                    rectangleResult = func.Multiply(rectangleResult, useHeight);
                }
            } catch (ShaderGenerateException) {
                // Any ShaderGenerateException gets one generic message, and the exception text is
                // not kept.
                rectangleResult = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, "Can not calculate rectangle function result with used input types"));
                return false;
            }

            ShaderVariable declaredResultVariable = func.DeclareVariable(rectangleResult.Type);
            ShaderVariable resultVariable = new ShaderVariable(declaredResultVariable.Type, declaredResultVariable.Code, declaredResultVariable.Code);
            func.AddCodeLine(func.Equalize(resultVariable, rectangleResult).Code);

            m_ResultConnector.Tag = declaredResultVariable;
            return true;
        }
    }
}
