/*
 * Graph node that emits the dot product of its X and Y inputs. Each input is read straight from
 * the Tag of the upstream output on its first connection, and both must be non-null
 * ShaderVariables. The dot expression is stored in a newly declared temporary, which becomes the
 * result Tag. Type compatibility is left to func.Dot, and any ShaderGenerateException it raises is
 * turned into a node error.
 */
using System;
using System.Linq;
using NodeGraph;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    [DataContractAttribute]
    public class DotNode : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeConnector m_XConnector;

        [DataMemberAttribute]
        private NodeConnector m_YConnector;

        [DataMemberAttribute]
        private NodeConnector m_ResultConnector;

        public DotNode()
            : base("Dot")
        {
            m_XConnector = new NodeConnector("X", ConnectorType.Input);
            m_YConnector = new NodeConnector("Y", ConnectorType.Input);

            m_ResultConnector = new NodeConnector("", ConnectorType.Output);

            base.AddConnector(m_XConnector);
            base.AddConnector(m_YConnector);
            base.AddConnector(m_ResultConnector);
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();

            ShaderVariable x = null;
            ShaderVariable y = null;

            // An unconnected input stays null, and so does a connected one whose upstream tag is
            // not a ShaderVariable; both report the same "not connected" error.
            if (m_XConnector.Connected)
            {
                x = m_XConnector.Connections.First().From.Tag as ShaderVariable;
            }
            if (m_YConnector.Connected)
            {
                y = m_YConnector.Connections.First().From.Tag as ShaderVariable;
            }

            if (null == x)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "X-input not connected"));
                return false;
            }

            if (null == y)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Y-input not connected"));
                return false;
            }

            ShaderVariable expression = null;
            try
            {
                expression = func.Dot(x, y);

            }
            catch (ShaderGenerateException e)
            {
                expression = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            // The temporary takes the type of the dot expression, so no fixed type is assumed
            // here.
            ShaderVariable tmpVariable = func.DeclareVariable(expression.Type);
            ShaderVariable parameter = new ShaderVariable(tmpVariable.Type, tmpVariable.Code, tmpVariable.Code);
            func.AddCodeLine(func.Equalize(parameter, expression).Code);

            // Downstream nodes read this variable through their connection's From.Tag.
            m_ResultConnector.Tag = tmpVariable;

            return true;
        }
    }
}
