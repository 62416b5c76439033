/*
 * Emits shader code for X minus Y after checking that both inputs are float scalars or vectors
 * that can be combined. The update copies each first upstream variable onto its input's Tag and
 * records an error for every missing input. It then validates the types and assigns the difference
 * to a newly declared temporary, which becomes the output connector's Tag.
 */
using System;
using System.Runtime.Serialization;
using NodeGraph;
using System.Linq;

namespace MaterialGenerator
{
    /// <summary>
    /// MaterialFragmentNode that performs subtraction on two inputs.
    /// </summary>
    [DataContract]
    public class SubtractNode : MaterialFragmentNode
    {
        #region Variables
		[DataMember]
        private NodeConnector m_XConnector;
		[DataMember]
        private NodeConnector m_YConnector;
		[DataMember]
        private NodeConnector m_ResultConnector;
        #endregion

        public SubtractNode()
            : base("Subtract")
        {
            m_XConnector = new NodeConnector("X", ConnectorType.Input);
            m_YConnector = new NodeConnector("Y", ConnectorType.Input);
            m_ResultConnector = new NodeConnector("", ConnectorType.Output);
            AddConnector(m_XConnector);
            AddConnector(m_YConnector);
            AddConnector(m_ResultConnector);
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            // Cleared first so that every false return leaves downstream nodes without a result
            // variable.
            m_ResultConnector.Tag = null;
            m_Errors.Clear();

            // gather variables
            foreach (var input in Inputs)
            {
                if (input.Connected)
                    input.Tag = input.Connections.ElementAt(0).From.Tag;
                else
                    input.Tag = null;
            }
            // Both missing-input checks below run before any return, so when neither input is
            // connected, two errors are reported together.
            var xVar = m_XConnector.Tag as ShaderVariable;
            var yVar = m_YConnector.Tag as ShaderVariable;

            // check inputs
            if (xVar == null)
                m_Errors.Add(new MaterialFragmentNodeError(this, "X-input not connected"));
            if (yVar == null)
                m_Errors.Add(new MaterialFragmentNodeError(this, "Y-input not connected"));
            
            // check inputs
            if (xVar != null && yVar != null)
            {
                // The accepted types are Float, Float2, Float3 and Float4; anything else is
                // rejected before any code is emitted.
                if (xVar.Type != Types.Float && xVar.Type != Types.Float2 && xVar.Type != Types.Float3 && xVar.Type != Types.Float4)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Invalid X-input"));
                    return false;
                }
                if (yVar.Type != Types.Float && yVar.Type != Types.Float2 && yVar.Type != Types.Float3 && yVar.Type != Types.Float4)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Invalid Y-input"));
                    return false;
                }

                // Mixed types pass only when one side is a scalar Float. Example: Float3 − Float
                // is accepted, while Float2 − Float3 is rejected.
                if (xVar.Type != yVar.Type && xVar.Type != Types.Float && yVar.Type != Types.Float)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Can not subtract " + xVar.Type + " and " + yVar.Type));
                    return false;
                }

                // No try block surrounds these calls, so a ShaderGenerateException from func
                // leaves this method instead of becoming a node error.
                var outVar = func.Subtract(xVar, yVar);
                var tempVar = func.DeclareVariable(outVar.Type);
                var equation = func.Equalize(new ShaderVariable(tempVar.Type, tempVar.Code, tempVar.Code), outVar);
                var code = equation.Code;
                func.AddCodeLine(code);
                m_ResultConnector.Tag = tempVar;
                return true;
            }

            // error
            return false;
        }
    }
}
