/*
 * Graph node that reconstructs the Z component of a unit normal from its X and Y. Update copies
 * the upstream tag into each input connector and checks that the XY input is a float2. It builds
 * sqrt(1 - dot(xy, xy)) through the ShaderFunction helpers, assigns it to a new temporary and
 * publishes that temporary on the result connector.
 */
using System;
using System.Linq;
using NodeGraph;
using System.Runtime.Serialization;
using System.ComponentModel.Design;

namespace MaterialGenerator
{
    [DataContractAttribute]
    public class DeriveNormalZNode : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeConnector m_ValueConnector;

        [DataMemberAttribute]
        private NodeConnector m_ResultConnector;

        public DeriveNormalZNode()
            : base("Derive Normal Z")
        {
            m_ValueConnector = new NodeConnector("XY Value", ConnectorType.Input);
            m_ValueConnector.Tag = null;

            m_ResultConnector = new NodeConnector("", ConnectorType.Output);
            m_ResultConnector.Tag = null;

            base.AddConnector(m_ValueConnector);
            base.AddConnector(m_ResultConnector); 
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_ResultConnector.Tag = null;
            m_Errors.Clear();

            // Each input takes the Tag of the output feeding its first connection. Unconnected
            // inputs are reset to null, so a removed link cannot leave an old value behind.
            foreach (NodeConnector c in Inputs)
            {
                if (c.Connected)
                {
                    c.Tag = c.Connections.ElementAt(0).From.Tag;
                }
                else
                {
                    c.Tag = null;
                }
            }

            ShaderVariable valueVar = m_ValueConnector.Tag as ShaderVariable;

            if (null == valueVar)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Value-input not connected"));
                return false;
            }

            if (valueVar.Type != Types.Float2)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Value-input must be a float2"));
                return false;
            }

            ShaderVariable squareExpression = null;
            try
            {

                // Example: xy = (0.6, 0.0) gives a dot of 0.36, then 1 - 0.36 = 0.64 and a square
                // root of 0.8; xy = (0.6, 0.8) gives exactly 0.
                squareExpression = func.SquareRoot(func.Subtract(func.CreateFloat(1), func.Dot(valueVar, valueVar)));

            }
            catch (ShaderGenerateException e)
            {
                squareExpression = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            ShaderVariable squareVar = func.DeclareVariable(squareExpression.Type);
            ShaderVariable squareParameter = new ShaderVariable(squareVar.Type, squareVar.Code, squareVar.Code);

            string code = func.Equalize(squareParameter, squareExpression).Code;

            func.AddCodeLine(code);
            m_ResultConnector.Tag = squareVar;

            return true;

        }
    }
}
