/*
 * Emits shader code for the floating-point remainder of X divided by Y. The constructor reuses the
 * data-contract callbacks, so new nodes and deserialized nodes both end with X, Y and output
 * connectors. On update, the X and Y values come from the Tags of the outputs feeding them and are
 * passed to the ShaderFunction's FMod. The result is assigned to a newly declared variable, which
 * is published on the output connector's Tag. Missing inputs or a ShaderGenerateException add
 * errors and make the update return false.
 */
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class FModNode : MaterialFragmentNode
    {
        [DataMember] private NodeConnector m_XConnector;
        [DataMember] private NodeConnector m_YConnector;
        [DataMember] private NodeConnector m_ResultConnector;

	    public FModNode()
		    : base("FMod")
	    {
            InitializeValueTypes(new StreamingContext());
            InitializeReferenceTypes(new StreamingContext());
	    }

        /// <summary>
        /// Runs before members are read during deserialization; there are no value-type defaults to
        /// set.
        /// </summary>
        [OnDeserializing]
        private void InitializeValueTypes(StreamingContext context)
        {
        }

        /// <summary>
        /// Creates each connector only when the stored data lacks it, so deserialized connectors
        /// are not replaced or added twice.
        /// </summary>
        [OnDeserialized]
        private void InitializeReferenceTypes(StreamingContext context)
        {
            if (m_XConnector == null)
            {
                m_XConnector = new NodeConnector("X", ConnectorType.Input);
                AddConnector(m_XConnector);
            }
            if (m_YConnector == null)
            {
                m_YConnector = new NodeConnector("Y", ConnectorType.Input);
                AddConnector(m_YConnector);
            }
            if (m_ResultConnector == null)
            {
                m_ResultConnector = new NodeConnector("", ConnectorType.Output);
                AddConnector(m_ResultConnector);
            }
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader,
                                                        ShaderFunction func)
        {
            m_ResultConnector.Tag = null;
            m_Errors.Clear();
            // Mirrors each upstream Tag onto its input connector, or null when unconnected; the
            // values used below are read again straight from the first connections.
            foreach (var c in Inputs)
            {
                if (c.Connected)
                    c.Tag = c.Connections.ElementAt(0).From.Tag;
                else
                    c.Tag = null;                
            }

            ShaderVariable value1 = null;
            ShaderVariable value2 = null;
            if (m_XConnector.Connected)
                value1 = m_XConnector.Connections.First().From.Tag as ShaderVariable;
            if (m_YConnector.Connected)
                value2 = m_YConnector.Connections.First().From.Tag as ShaderVariable;
            // Both inputs are checked before returning, so every missing input is reported in one
            // pass.
            if (value1 == null)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "X-input not connected"));
            }
            if (value2 == null)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Y-input not connected"));
            }
            if((value1 == null || value2 == null))
                return false;

            ShaderVariable resultShaderExpression = null;
            try
            {
                // X is the dividend and Y the divisor. A ShaderGenerateException thrown here
                // becomes a node error.
                resultShaderExpression = func.FMod(value1, value2);
            }
            catch (ShaderGenerateException e)
            {
                resultShaderExpression = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            var valueIdent = func.DeclareVariable(resultShaderExpression.Type);
            var valueIdentEqualizer = new ShaderVariable(valueIdent.Type, valueIdent.Code, valueIdent.Code);
            var valuecode = func.Equalize(valueIdentEqualizer, resultShaderExpression).Code;
            func.AddCodeLine(valuecode);

            // Set only on success; it was cleared at the start, so after a failure it stays null.
            m_ResultConnector.Tag = valueIdent;

            return true;
        }
	}
}
