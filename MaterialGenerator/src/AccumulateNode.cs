/*
 * Folds up to eight inputs into one shader value with a single chosen operation: add, subtract,
 * multiply, divide, min or max. The constructor and the data-contract callbacks share one setup
 * path, so new nodes and deserialized nodes both end with nine connectors. On update, the
 * connected inputs are gathered in slot order and combined left to right by the static Accumulate
 * helper. The combined expression is assigned to a freshly declared variable, and that variable
 * becomes the output connector's Tag. Errors collect in m_Errors and make the update return false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class AccumulateNode : MaterialFragmentNode
    {
        /// <summary>
        /// Operation applied between successive inputs; it is stored with the node and defaults to
        /// Add.
        /// </summary>
        [DataMember] public AccumulateMode AccumulateMode { get; set; }
        [DataMember] private NodeConnector m_Value1Connector;
        [DataMember] private NodeConnector m_Value2Connector;
        [DataMember] private NodeConnector m_Value3Connector;
        [DataMember] private NodeConnector m_Value4Connector;
        [DataMember] private NodeConnector m_Value5Connector;
        [DataMember] private NodeConnector m_Value6Connector;
        [DataMember] private NodeConnector m_Value7Connector;
        [DataMember] private NodeConnector m_Value8Connector;
        [DataMember] private NodeConnector m_ResultConnector;

	    public AccumulateNode()
		    : base("Accumulate")
	    {
            // Runs both deserialization callbacks directly, so a new node gets the same defaults
            // and connectors as one read back from storage.
            InitializeValueTypes(new StreamingContext());
            InitializeReferenceTypes(new StreamingContext());
	    }

        /// <summary>
        /// DataContractSerializer does not run constructors, so this sets AccumulateMode to Add
        /// before members are read. A stored mode then overwrites it, and data without one keeps
        /// Add.
        /// </summary>
        [OnDeserializing]
        private void InitializeValueTypes(StreamingContext context)
        {
            AccumulateMode = AccumulateMode.Add;
        }

        /// <summary>
        /// After reading, creates and registers only the connectors that were absent from the
        /// stored data, so stored connectors are neither replaced nor added twice.
        /// </summary>
        [OnDeserialized]
        private void InitializeReferenceTypes(StreamingContext context)
        {
            if (m_Value1Connector == null)
            {
                m_Value1Connector = new NodeConnector("Input 1", ConnectorType.Input);
                m_Value1Connector.Tag = null;
                AddConnector(m_Value1Connector);
            }
            if (m_Value2Connector == null)
            {
                m_Value2Connector = new NodeConnector("Input 2", ConnectorType.Input);
                m_Value2Connector.Tag = null;
                AddConnector(m_Value2Connector);
            }
            if (m_Value3Connector == null)
            {
                m_Value3Connector = new NodeConnector("Input 3", ConnectorType.Input);
                m_Value3Connector.Tag = null;
                AddConnector(m_Value3Connector);
            }
            if (m_Value4Connector == null)
            {
                m_Value4Connector = new NodeConnector("Input 4", ConnectorType.Input);
                m_Value4Connector.Tag = null;
                AddConnector(m_Value4Connector);
            }
            if (m_Value5Connector == null)
            {
                m_Value5Connector = new NodeConnector("Input 5", ConnectorType.Input);
                m_Value5Connector.Tag = null;
                AddConnector(m_Value5Connector);
            }
            if (m_Value6Connector == null)
            {
                m_Value6Connector = new NodeConnector("Input 6", ConnectorType.Input);
                m_Value6Connector.Tag = null;
                AddConnector(m_Value6Connector);
            }
            if (m_Value7Connector == null)
            {
                m_Value7Connector = new NodeConnector("Input 7", ConnectorType.Input);
                m_Value7Connector.Tag = null;
                AddConnector(m_Value7Connector);
            }
            if (m_Value8Connector == null)
            {
                m_Value8Connector = new NodeConnector("Input 8", ConnectorType.Input);
                m_Value8Connector.Tag = null;
                AddConnector(m_Value8Connector);
            }

            if (m_ResultConnector == null)
            {
                m_ResultConnector = new NodeConnector("", ConnectorType.Output);
                m_ResultConnector.Tag = null;
                AddConnector(m_ResultConnector);
            }
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader,
                                                        ShaderFunction func)
        {
            // Cleared first, so a failed update leaves no stale result for downstream nodes to
            // read.
            m_ResultConnector.Tag = null;
            m_Errors.Clear();
            // Holds connected inputs in slot order with unconnected slots skipped; connecting
            // inputs 1, 3 and 6 gives a three-item list.
            var values = new List<ShaderVariable>();
            if (m_Value1Connector.Connected)
                values.Add(m_Value1Connector.Connections.First().From.Tag as ShaderVariable);
            if (m_Value2Connector.Connected)
                values.Add(m_Value2Connector.Connections.First().From.Tag as ShaderVariable);
            if (m_Value3Connector.Connected)
                values.Add(m_Value3Connector.Connections.First().From.Tag as ShaderVariable);
            if (m_Value4Connector.Connected)
                values.Add(m_Value4Connector.Connections.First().From.Tag as ShaderVariable);
            if (m_Value5Connector.Connected)
                values.Add(m_Value5Connector.Connections.First().From.Tag as ShaderVariable);
            if (m_Value6Connector.Connected)
                values.Add(m_Value6Connector.Connections.First().From.Tag as ShaderVariable);
            if (m_Value7Connector.Connected)
                values.Add(m_Value7Connector.Connections.First().From.Tag as ShaderVariable);
            if (m_Value8Connector.Connected)
                values.Add(m_Value8Connector.Connections.First().From.Tag as ShaderVariable);

            // Checked before the count, so a connected input whose upstream Tag is null or not a
            // ShaderVariable reports this error even when fewer than two inputs are connected.
            if (values.Contains(null))
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "A connected Value-input has no value"));
                return false;
            }

            // A single input would pass through unchanged, so at least two are required.
            if (values.Count < 2)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "At least 2 Value-inputs need to be connected to accumulate"));
                return false;
            }

            ShaderVariable resultShaderExpression = null;

            try
            {
                // Left fold: the first pass returns the first value unchanged because the running
                // result starts null. With Substract and inputs a, b, c the result is (a - b) - c.
                foreach (var val in values)
                    resultShaderExpression = Accumulate(func, AccumulateMode, resultShaderExpression, val);
            }
            catch (ShaderGenerateException e)
            {
                resultShaderExpression = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            // Not null here, because the list held at least two non-null items.
            var valueIdent = func.DeclareVariable(resultShaderExpression.Type);
            var valueIdentEqualizer = new ShaderVariable(valueIdent.Type, valueIdent.Code, valueIdent.Code);
            var eq = func.Equalize(valueIdentEqualizer, resultShaderExpression);
            var valuecode = eq.Code;
            func.AddCodeLine(valuecode);

            m_ResultConnector.Tag = valueIdent;

            return true;
        }

        /// <summary>
        /// Combines a running result with the next value; a null running result starts the fold by
        /// returning var2 as is. Exceptions from the ShaderFunction or the default branch propagate
        /// to the caller.
        /// </summary>
        public static ShaderVariable Accumulate(ShaderFunction func, AccumulateMode mode, ShaderVariable var1, ShaderVariable var2)
        {
            if (var1 == null)
                return var2;

            switch (mode)
            {
                case AccumulateMode.Add:
                    return func.Add(var1, var2);
                case AccumulateMode.Substract:
                    return func.Subtract(var1, var2);
                case AccumulateMode.Multiply:
                    return func.Multiply(var1, var2);
                case AccumulateMode.Divide:
                    return func.Divide(var1, var2);
                case AccumulateMode.Min:
                    return func.Min(var1, var2);
                case AccumulateMode.Max:
                    return func.Max(var1, var2);
                // Reached only for an AccumulateMode value that has no case above.
                default:
                    throw new ShaderGenerateException("Should never reach here. If you add a new mode to AccumulateMode, be sure to handle it in Accumulate!");
            }
        }
	}
}
