/*
 * Graph node that rotates a Direction vector by a 3x3 matrix built from Right, Up and Forward
 * vectors. Update resolves each of the four inputs from the Tag of its upstream output, and every
 * one must be present and three-dimensional. It then emits two assignments: a float3x3 temporary
 * built by CreateMat3x3 from the three basis vectors, and a result temporary holding that matrix
 * multiplied with Direction. The result temporary is published on the output Tag. Connectors are
 * created by the OnDeserialized callback, which the constructor also calls, so loading and
 * construction share one setup path.
 */
using System;
using System.Linq;
using NodeGraph;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    [DataContractAttribute]
    public class RotateNode : MaterialFragmentNode
    {
        [DataMemberAttribute]
        private NodeConnector m_DirectionConnector;

        [DataMemberAttribute]
        private NodeConnector m_RightConnector;

        [DataMemberAttribute]
        private NodeConnector m_UpConnector;

        [DataMemberAttribute]
        private NodeConnector m_ForwardConnector;

        /// <summary>
        /// Holds the rotated direction temporary after a successful update, and null otherwise.
        /// </summary>
        [DataMemberAttribute]
        private NodeConnector m_ResultConnector;


        public RotateNode()
            : base("Rotate")
        {
            this.InitializeValueTypes(default(System.Runtime.Serialization.StreamingContext));
            this.InitializeReferenceTypes(default(System.Runtime.Serialization.StreamingContext));
        }

        [OnDeserializing]
        private void InitializeValueTypes(StreamingContext context)
        {
        }

        /// <summary>
        /// Creates and registers each connector field that is null. That means all five when called
        /// from the constructor, and any the stored data lacked after deserialization. Restored
        /// connectors are left untouched.
        /// </summary>
        [OnDeserialized]
        private void InitializeReferenceTypes(StreamingContext context)
        {
            if (null == m_DirectionConnector)
            {
                m_DirectionConnector = new NodeConnector("Direction", ConnectorType.Input);
                m_DirectionConnector.Tag = null;
                base.AddConnector(m_DirectionConnector);
            }
            if (null == m_RightConnector)
            {
                m_RightConnector = new NodeConnector("Right", ConnectorType.Input);
                m_RightConnector.Tag = null;
                base.AddConnector(m_RightConnector);
            }
            if (null == m_UpConnector)
            {
                m_UpConnector = new NodeConnector("Up", ConnectorType.Input);
                m_UpConnector.Tag = null;
                base.AddConnector(m_UpConnector);
            }
            if (null == m_ForwardConnector)
            {
                m_ForwardConnector = new NodeConnector("Forward", ConnectorType.Input);
                m_ForwardConnector.Tag = null;
                base.AddConnector(m_ForwardConnector);
            }
            if (null == m_ResultConnector)
            {
                m_ResultConnector = new NodeConnector("", ConnectorType.Output);
                m_ResultConnector.Tag = null;
                base.AddConnector(m_ResultConnector);
            }

        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();

            // All tags are reset before any input is read, so an early return leaves every
            // connector null rather than holding the last update's values.
            m_DirectionConnector.Tag = null;
            m_RightConnector.Tag = null;
            m_UpConnector.Tag = null;
            m_ForwardConnector.Tag = null;
            m_ResultConnector.Tag = null;

            // Inputs are read and validated one at a time in the order Direction, Right, Up,
            // Forward. The first failure returns, so only one error is reported per update.
            if (m_DirectionConnector.Connected)
            {
                m_DirectionConnector.Tag = m_DirectionConnector.Connections.ElementAt(0).From.Tag;
            }

            ShaderVariable direction = m_DirectionConnector.Tag as ShaderVariable;

            if (null == direction)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Direction-input not connected"));
                return false;
            }
            else
            {
                // GetVectorDimension must be exactly 3, so a float2 or float4 direction is
                // rejected before any code is emitted.
                if (func.GetVectorDimension(direction) != 3)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Direction-input needs to be of type Vector3"));
                    return false;
                }
            }

            if (m_RightConnector.Connected)
            {
                m_RightConnector.Tag = m_RightConnector.Connections.ElementAt(0).From.Tag;
            }

            ShaderVariable rightVector = m_RightConnector.Tag as ShaderVariable;

            if (null == rightVector)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Right-input not connected"));
                return false;
            }
            else
            {
                if (func.GetVectorDimension(rightVector) != 3)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Right-input needs to be of type Vector3"));
                    return false;
                }
            }

            if (m_UpConnector.Connected)
            {
                m_UpConnector.Tag = m_UpConnector.Connections.ElementAt(0).From.Tag;
            }

            ShaderVariable upVector = m_UpConnector.Tag as ShaderVariable;

            if (null == upVector)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Up-input not connected"));
                return false;
            }
            else
            {
                if (func.GetVectorDimension(upVector) != 3)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Up-input needs to be of type Vector3"));
                    return false;
                }
            }

            if (m_ForwardConnector.Connected)
            {
                m_ForwardConnector.Tag = m_ForwardConnector.Connections.ElementAt(0).From.Tag;
            }

            ShaderVariable forwardVector = m_ForwardConnector.Tag as ShaderVariable;

            if (null == forwardVector)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Forward-input not connected"));
                return false;
            }
            else
            {
                if (func.GetVectorDimension(forwardVector) != 3)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Forward-input needs to be of type Vector3"));
                    return false;
                }
            }

            ShaderVariable resultVariable = null;
            try
            {
                // Everything from here to the result assignment runs inside the try, so a
                // ShaderGenerateException from any step becomes a node error.
                ShaderVariable matrix = func.DeclareVariable(Types.Float3x3);

                // The assignment target repeats the declared matrix's type and code as a separate
                // ShaderVariable.
                ShaderVariable matrixParameter = new ShaderVariable(matrix.Type, matrix.Code);

                // Right, Up and Forward are passed in that order together with the true flag. The
                // matrix expression is assigned to the float3x3 temporary in its own emitted line.
                ShaderVariable createMatrixExpression = func.CreateMat3x3(rightVector, upVector, forwardVector, true);

                string createMatrixEquals = func.Equalize(matrixParameter, createMatrixExpression).Code;

                func.AddCodeLine(createMatrixEquals);
            
                // The matrix goes first and Direction second; the result temporary then takes
                // whatever type this product reports.
                ShaderVariable rotateExpression = func.MultiplyMatrix(matrix, direction);

                resultVariable = func.DeclareVariable(rotateExpression.Type);

                ShaderVariable resultParameter = new ShaderVariable(resultVariable.Type, resultVariable.Code, resultVariable.Code);

                string rotateEquals = func.Equalize(resultParameter, rotateExpression).Code;

                func.AddCodeLine(rotateEquals);

            }
            catch (ShaderGenerateException e)
            {
                // The result tag stays null from the reset above.
                resultVariable = null;
                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            // Downstream nodes read the rotated vector through this tag.
            m_ResultConnector.Tag = resultVariable;


            return true;

        }
    }
}
