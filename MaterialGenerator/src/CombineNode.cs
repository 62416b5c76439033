/*
 * Generates shader code that joins up to four upstream values into one shader value through
 * ShaderFunction.Combine. UpdateMaterialFragmentNode reads the ShaderVariable on each input's
 * first connection and counts how many are present, failing unless there are at least two. The
 * combined expression is assigned to a newly declared variable, whose name is put on the output
 * connector's Tag for downstream nodes. A ShaderGenerateException from Combine becomes a node
 * error instead.
 */
using System;
using System.Linq;
using System.Drawing.Design;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class CombineNode : MaterialFragmentNode
    {
        #region Fields
        /// <summary>
        /// The four inputs are unnamed; their field order is the argument order passed to Combine.
        /// </summary>
        [DataMember]
        private NodeConnector m_Value1Connector;
        [DataMember]
        private NodeConnector m_Value2Connector;
        [DataMember]
        private NodeConnector m_Value3Connector;
        [DataMember]
        private NodeConnector m_Value4Connector;
        [DataMember]
        private NodeConnector m_ResultConnector;
        #endregion

        #region PreviewProperties
        #endregion

        #region Constructor
        /// <summary>
        /// Calls the serializer callbacks directly, so a new node gets its connectors through the
        /// same path as a loaded one.
        /// </summary>
        public CombineNode()
            : base("Combine")
        {
            InitializeValueTypes(new System.Runtime.Serialization.StreamingContext());
            InitializeReferenceTypes(new System.Runtime.Serialization.StreamingContext());
        }

        /// <summary>
        /// Has nothing to set, since this node has no properties that need defaults.
        /// </summary>
        [OnDeserializing]
        private void InitializeValueTypes(System.Runtime.Serialization.StreamingContext context)
        {
        }

        /// <summary>
        /// Creates only connectors missing after load, so connectors restored from saved data keep
        /// their connections and none is added twice.
        /// </summary>
        [OnDeserialized]
        private void InitializeReferenceTypes(System.Runtime.Serialization.StreamingContext context)
        {
            if (m_Value1Connector == null)
            {
                m_Value1Connector = new NodeConnector("", ConnectorType.Input);
                m_Value1Connector.Tag = null;
                this.AddConnector(m_Value1Connector);
            }
            if (m_Value2Connector == null)
            {
                m_Value2Connector = new NodeConnector("", ConnectorType.Input);
                m_Value2Connector.Tag = null;
                this.AddConnector(m_Value2Connector);
            }
            if (m_Value3Connector == null)
            {
                m_Value3Connector = new NodeConnector("", ConnectorType.Input);
                m_Value3Connector.Tag = null;
                this.AddConnector(m_Value3Connector);
            }
            if (m_Value4Connector == null)
            {
                m_Value4Connector = new NodeConnector("", ConnectorType.Input);
                m_Value4Connector.Tag = null;
                this.AddConnector(m_Value4Connector);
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
        /// <summary>
        /// The result tag is cleared first, so after a failed update it holds no result.
        /// </summary>
        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();
            m_ResultConnector.Tag = null;
            ShaderVariable value1Input = null;
            ShaderVariable value2Input = null;
            ShaderVariable value3Input = null;
            ShaderVariable value4Input = null;

            // Each slot is read independently from its first connection; a connected slot whose
            // upstream Tag is null stays null, the same as an unconnected one.
            if (m_Value1Connector.Connected)
            { 
                value1Input = m_Value1Connector.Connections.First().From.Tag as ShaderVariable;
            }
            if (m_Value2Connector.Connected)
            { 
                value2Input = m_Value2Connector.Connections.First().From.Tag as ShaderVariable;
            }
            if (m_Value3Connector.Connected)
            { 
                value3Input = m_Value3Connector.Connections.First().From.Tag as ShaderVariable;
            }
            if (m_Value4Connector.Connected)
            { 
                value4Input = m_Value4Connector.Connections.First().From.Tag as ShaderVariable;
            }

            // Example: with slots 1 and 3 filled the count is 2, which passes, and Combine then
            // receives null for slots 2 and 4; whether such gaps are accepted is decided inside
            // Combine, whose exceptions are caught below.
            int valueCount = 0;

            if (value1Input != null)
            {
                valueCount++;
            }
            if (value2Input != null)
            {
                valueCount++;
            }
            if (value3Input != null)
            {
                valueCount++;
            }
            if (value4Input != null)
            {
                valueCount++;
            }

            // A single value has nothing to combine with, so fewer than two present inputs is
            // reported as an error.
            if (valueCount < 2)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "At least 2 Value-inputs need to be connected to combine"));
                return false;
            }

            ShaderVariable combined = null;
            try
            {
                combined = func.Combine(value1Input, value2Input, value3Input, value4Input);
            }
            catch (ShaderGenerateException e)
            {
                combined = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            // Storing the declared variable rather than the expression on the Tag makes downstream
            // nodes refer to this node's result by name.
            ShaderVariable result = func.DeclareVariable(combined.Type);
            ShaderVariable resultAssignment = new ShaderVariable(result.Type, result.Code, result.Code);
            func.AddCodeLine(func.Equalize(resultAssignment, combined).Code);
            m_ResultConnector.Tag = result;

            return true;
        }
        #endregion
    }
}
