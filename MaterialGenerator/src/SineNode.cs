/*
 * Graph node that emits the sine of a Value input, optionally remapped from the range -1..1 onto
 * Min..Max. Min and Max come from connected inputs or, when those are unconnected, from the
 * Minimum and Maximum properties as float constants. Defaults are set before deserialization and
 * missing connectors are created after it; the constructor calls the same two initialisers. When
 * nothing differs from the defaults -1 and 1, the plain sine is emitted; otherwise the remapped
 * expression is built. Either way the result goes into a declared variable published on the output
 * Tag.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using NodeGraph;

namespace MaterialGenerator {
    [DataContract]
    public class SineNode : MaterialFragmentNode {
        [DataMember]
        NodeConnector m_ValueConnector;
        [DataMember]
        NodeConnector m_MinConnector;
        [DataMember]
        NodeConnector m_MaxConnector;
        [DataMember]
        NodeConnector m_ResultConnector;

        [DataMember]
        public float Minimum { get; set; }

        [DataMember]
        public float Maximum { get; set; }

        public SineNode() : base("Sine") {
			InitializeValueTypes(new StreamingContext());
			InitializeReferenceTypes(new StreamingContext());
		}

		/// <summary>
		/// This runs before stored members are read, so a saved node lacking Minimum or Maximum
		/// keeps -1 and 1.
		/// </summary>
		[OnDeserializing]
		void InitializeValueTypes(StreamingContext context) {
			Minimum = -1;
			Maximum = 1;
		}

		[OnDeserialized]
		void InitializeReferenceTypes(StreamingContext context) {
            if (m_ValueConnector == null) {
                m_ValueConnector = new NodeConnector("", ConnectorType.Input);
                AddConnector(m_ValueConnector);
            }
            // The name is set every time, so a Value connector loaded from stored data with an
            // empty name is also renamed.
            m_ValueConnector.Name = "Value";

            if (m_MinConnector == null) {
                m_MinConnector = new NodeConnector("Min", ConnectorType.Input);
                AddConnector(m_MinConnector);
            }

            if (m_MaxConnector == null) {
                m_MaxConnector = new NodeConnector("Max", ConnectorType.Input);
                AddConnector(m_MaxConnector);
            }

            if (m_ResultConnector == null) {
                m_ResultConnector = new NodeConnector("", ConnectorType.Output);
                AddConnector(m_ResultConnector);
            }
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func) {
            m_Errors.Clear();
            ShaderVariable value = null;
            ShaderVariable min = null;
            ShaderVariable max = null;

            if (m_ValueConnector.Connected) {
                value = m_ValueConnector.Connections.First().From.Tag as ShaderVariable;
            }

            if (m_MinConnector.Connected) {
                min = m_MinConnector.Connections.First().From.Tag as ShaderVariable;
            }

            if (m_MaxConnector.Connected) {
                max = m_MaxConnector.Connections.First().From.Tag as ShaderVariable;
            }

            if (value == null) {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Value-input not connected"));
                return false;
            }

            // A connected Min or Max must have exactly Value's type; the property fallbacks are
            // scalar Float constants and are not checked here.
            if (min != null && value.Type != min.Type) {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Min-input type is not compatible with Value-input type (" + value.Type + ")"));
                return false;
            }

            if (max != null && value.Type != max.Type) {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Max-input type is not compatible with Value-input type (" + value.Type + ")"));
                return false;
            }

            ShaderVariable resultSine = null;
            try {

                ShaderVariable useMin;
                if (min != null) {
                    useMin = min;
                } else {
                    useMin = func.CreateFloat(Minimum);
                }

                ShaderVariable useMax;
                if (max != null) {
                    useMax = max;
                } else {
                    useMax = func.CreateFloat(Maximum);
                }

                // The remap first computes sin·0.5 + 0.5, which maps -1..1 to 0..1, then
                // multiplies by (max − min) and adds min. For example, Minimum 0 and Maximum 2
                // send a sine of 1 to 2 and a sine of -1 to 0.
                if (min != null || max != null || Minimum != -1 || Maximum != 1) {
                    resultSine = func.Add(func.Multiply(func.Sine(value), func.CreateFloat(0.5f)), func.CreateFloat(0.5f));
                    resultSine = func.Multiply(resultSine, func.Subtract(useMax, useMin));
                    resultSine = func.Add(resultSine, useMin);
                } else {
                    // With bounds -1 and 1 the remap is the identity, (s·0.5 + 0.5)·2 − 1 = s, so
                    // the plain sine is emitted.
                    resultSine = func.Sine(value);
                }
            } catch (ShaderGenerateException e) {
                resultSine = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            ShaderVariable declaredResultVariable = func.DeclareVariable(resultSine.Type);
            ShaderVariable resultVariable = new ShaderVariable(declaredResultVariable.Type, declaredResultVariable.Code, declaredResultVariable.Code);
            func.AddCodeLine(func.Equalize(resultVariable, resultSine).Code);

            m_ResultConnector.Tag = declaredResultVariable;
            return true;
        }
    }
}
