/*
 * Generates shader code computing Value * Scale + Bias through ShaderFunction.Mad. Scale and Bias
 * come from connected inputs or, when those are absent, from the node's float properties. The
 * update first mirrors each input's upstream Tag onto the input connector, then reads from those
 * Tags. The result is assigned to a newly declared variable whose name is placed on the output
 * Tag.
 */
using System;
using System.Linq;
using System.Drawing.Design;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class ScaleBiasNode : MaterialFragmentNode
    { 
        #region Fields
        [DataMember]
        private NodeConnector m_ValueConnector;
        [DataMember]
        private NodeConnector m_ScaleConnector;
        [DataMember]
        private NodeConnector m_BiasConnector;
        [DataMember]
        private NodeConnector m_ResultConnector;
        #endregion

        #region PreviewProperties
        /// <summary>
        /// Fallback scale used when the Scale connector is unconnected or its upstream Tag is not a
        /// ShaderVariable.
        /// </summary>
        [DataMember]
        public float Scale
        {
            get;
            set;
        }
        [DataMember]
        public float Bias
        {
            get;
            set;
        }
        #endregion

        #region Constructor
        public ScaleBiasNode()
            : base("Scale/Bias")
        {
            InitializeValueTypes(new System.Runtime.Serialization.StreamingContext());
            InitializeReferenceTypes(new System.Runtime.Serialization.StreamingContext());
        }

        /// <summary>
        /// Defaults 2 and -1 map 0..1 to -1..1: an input of 0 gives -1, 0.5 gives 0 and 1 gives 1.
        /// </summary>
        [OnDeserializing]
        private void InitializeValueTypes(System.Runtime.Serialization.StreamingContext context)
        {
            Scale = 2.0f;
            Bias = -1.0f;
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
            if (m_ScaleConnector == null)
            {
                m_ScaleConnector = new NodeConnector("Scale", ConnectorType.Input);
                m_ScaleConnector.Tag = null;
                this.AddConnector(m_ScaleConnector);
            }
            if (m_BiasConnector == null)
            {
                m_BiasConnector = new NodeConnector("Bias", ConnectorType.Input);
                m_BiasConnector.Tag = null;
                this.AddConnector(m_BiasConnector);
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
            // Refreshing every input Tag, including null for unconnected ones, is what lets the
            // property fallbacks below take effect after a connection is removed.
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
            // Only Value is required; Scale and Bias fall back to the properties instead of
            // failing.
            if (valueInput == null)
            {
                return false;
            }
            ShaderVariable scaleInput = m_ScaleConnector.Tag as ShaderVariable;
            if (scaleInput == null)
            {
                // The property fallbacks are scalar constants, while a connected Scale or Bias
                // passes whatever type its upstream produced on to Mad.
                scaleInput = func.CreateFloat(Scale);
            }
            ShaderVariable biasInput = m_BiasConnector.Tag as ShaderVariable;
            if (biasInput == null)
            {
                biasInput = func.CreateFloat(Bias);
            }

            ShaderVariable scaled = null;
            try
            {
                // Any ShaderGenerateException from Mad is recorded as a node error, leaving the
                // output Tag null because it was cleared at the start.
                scaled = func.Mad(valueInput, scaleInput, biasInput);
            }
            catch (ShaderGenerateException e)
            {
                scaled = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            ShaderVariable resultVariable = func.DeclareVariable(scaled.Type);
            string equalsCode = func.Equalize(new ShaderVariable(resultVariable.Type, resultVariable.Code, resultVariable.Code), scaled).Code;
            func.AddCodeLine(equalsCode);
            this.m_ResultConnector.Tag = resultVariable;
            return true;
        }

        #endregion
    }
}
