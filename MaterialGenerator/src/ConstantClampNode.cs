/*
 * Generates shader code that clamps one upstream value between the node's Min and Max properties,
 * which are emitted as float constants. The result is published as a declared variable on the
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
    public class ConstantClampNode : MaterialFragmentNode
    {
        #region Fields
        [DataMember]
        private NodeConnector m_ValueConnector;
        [DataMember]
        private NodeConnector m_ResultConnector;

        #endregion

        #region PreviewProperties
        [DataMember]
        public float Min
        {
            get;
            set;
        }
        [DataMember]
        public float Max
        {
            get;
            set;
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Connectors are created only here; a loaded node gets them from its data members, because
        /// the data contract serializer does not run constructors.
        /// </summary>
        public ConstantClampNode() : base("Constant Clamp")
        {
            this.Initialize(new System.Runtime.Serialization.StreamingContext());
            m_ValueConnector = new NodeConnector("", ConnectorType.Input);
            m_ResultConnector = new NodeConnector("", ConnectorType.Output);
            this.AddConnector(m_ValueConnector);
            this.AddConnector(m_ResultConnector);
        }

        /// <summary>
        /// Sets Min 0 and Max 1 before stored members are read, so saved data lacking them clamps
        /// to 0..1.
        /// </summary>
        [OnDeserializing]
        private void Initialize(System.Runtime.Serialization.StreamingContext context)
        {
            Min = 0f;
            Max = 1f;
        }
        #endregion

        #region Update
        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            // Only errors are reset; a failed update leaves the output Tag from the previous
            // successful one.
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
            ShaderVariable clamped = null;
            try
            {
                // Example: with Min 0.2 and Max 0.8, an input of 1.5 becomes 0.8 and -0.3 becomes
                // 0.2.
                clamped = func.Clamp(valueInput, func.CreateFloat(Min), func.CreateFloat(Max));
            }
            catch (ShaderGenerateException e)
            {
                clamped = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            ShaderVariable result = func.DeclareVariable(clamped.Type);
            ShaderVariable resultAssignment = new ShaderVariable(result.Type, result.Code, result.Code);
            func.AddCodeLine(func.Equalize(resultAssignment, clamped).Code);
            m_ResultConnector.Tag = result;

            return true;
        }
        #endregion
    }
}
