/*
 * Generates shader code that selects components of one upstream value, passing the four Components
 * properties as the selection to ShaderFunction.Mask. On success the masked expression is assigned
 * to a newly declared variable, whose name goes on the output connector's Tag.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class ComponentMaskNode : MaterialFragmentNode
    {
        #region Fields
        [DataMember]
        private NodeConnector m_ValueConnector;
        [DataMember]
        private NodeConnector m_ResultConnector;

        #endregion

        #region PreviewProperties
        /// <summary>
        /// Component1 to Component4 are passed to Mask in this order; their defaults X, Y, Z, W are
        /// set before deserialization, so saved data missing them still gets a value.
        /// </summary>
        [DataMember]
        public Components Component1
        {
            get;
            set;
        }
        [DataMember]
        public Components Component2
        {
            get;
            set;
        }
        [DataMember]
        public Components Component3
        {
            get;
            set;
        }
        [DataMember]
        public Components Component4
        {
            get;
            set;
        }

        #endregion

        #region Constructor
        public ComponentMaskNode()
            : base("Component Mask")
        {
            InitializeValueTypes(new System.Runtime.Serialization.StreamingContext());
            InitializeReferenceTypes(new System.Runtime.Serialization.StreamingContext());
        }

        [OnDeserializing]
        private void InitializeValueTypes(System.Runtime.Serialization.StreamingContext context)
        {
            Component1 = Components.X;
            Component2 = Components.Y;
            Component3 = Components.Z;
            Component4 = Components.W;
        }
        
        /// <summary>
        /// Each connector is created only when it is still null after load or in the constructor,
        /// so restored connectors keep their connections.
        /// </summary>
        [OnDeserialized]
        private void InitializeReferenceTypes(System.Runtime.Serialization.StreamingContext context)
        {
            if (m_ValueConnector == null)
            {
                m_ValueConnector = new NodeConnector("", ConnectorType.Input);
                m_ValueConnector.Tag = null;
                this.AddConnector(m_ValueConnector);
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
            // The result Tag is not cleared here, so after a failed update it keeps whatever the
            // last successful update stored.
            m_Errors.Clear();
            ShaderVariable valueInput = null;

            if (m_ValueConnector.Connected)
            { 
                // Only the first connection is read; a null or non-ShaderVariable upstream Tag
                // counts as not connected.
                valueInput = m_ValueConnector.Connections.First().From.Tag as ShaderVariable;
            }
            if (valueInput == null)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Value-input not connected"));
                return false;
            }

            ShaderVariable masked = null;
            try
            {
                // Any ShaderGenerateException from Mask is recorded as a node error and the method
                // returns false.
                masked = func.Mask(valueInput, Component1, Component2, Component3, Component4);
            }
            catch (ShaderGenerateException e)
            {
                masked = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            ShaderVariable result = func.DeclareVariable(masked.Type);
            ShaderVariable resultAssignment = new ShaderVariable(result.Type, result.Code, result.Code);
            func.AddCodeLine(func.Equalize(resultAssignment, masked).Code);
            m_ResultConnector.Tag = result;

            return true;
        }
        #endregion
    }
}
