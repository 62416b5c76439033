/*
 * Wraps ShaderFunction.DDX. It reads the ShaderVariable from the single input's first connection
 * and, on success, assigns the DDX expression to a newly declared variable whose name goes on the
 * output Tag.
 */
using System;
using System.Linq;
using System.Drawing.Design;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
    [DataContract]
    public class DDXNode : MaterialFragmentNode
    {
        #region Fields
        [DataMember]
        private NodeConnector m_ValueConnector;
        [DataMember]
        private NodeConnector m_ResultConnector;
        #endregion


        #region Constructor
        /// <summary>
        /// Connectors are made only in the constructor; with no deserialization callbacks, a loaded
        /// node relies on its serialized fields for them.
        /// </summary>
        public DDXNode() : base("DDX")
        {
            m_ValueConnector = new NodeConnector("", ConnectorType.Input);
            m_ResultConnector = new NodeConnector("", ConnectorType.Output);
            this.AddConnector(m_ValueConnector);
            this.AddConnector(m_ResultConnector);
        }
        #endregion

        #region Update
        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            // Only errors are reset; the output Tag keeps its previous value if this update fails.
            m_Errors.Clear();
            ShaderVariable valueInput = null;

            if (m_ValueConnector.Connected)
            { 
                valueInput = m_ValueConnector.Connections.First().From.Tag as ShaderVariable;
            }
            if (valueInput == null)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Value-input not connected"));
                return false;
            }

            ShaderVariable ddx = null;
            try
            {
                // A ShaderGenerateException from DDX becomes a node error and the method returns
                // false.
                ddx = func.DDX(valueInput);
            }
            catch (ShaderGenerateException e)
            {
                ddx = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            ShaderVariable result = func.DeclareVariable(ddx.Type);
            ShaderVariable resultAssignment = new ShaderVariable(result.Type, result.Code, result.Code);
            func.AddCodeLine(func.Equalize(resultAssignment, ddx).Code);
            m_ResultConnector.Tag = result;

            return true;
        }
        #endregion
    }
}
