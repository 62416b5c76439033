/*
 * Graph node that moves a three-dimensional direction between coordinate spaces chosen by the
 * Source and Target properties. Update resolves the Direction input from its upstream Tag,
 * requires a vector of dimension 3, then picks a matrix product by the Source/Target pair.
 * Tangent, World and View are linked through the NBT matrix and a 3x3 view matrix fetched by the
 * two helpers. Any pair involving Local, or naming the same space twice, is rejected. The product
 * is assigned to a new temporary that becomes the result Tag. Source, Target and the connectors
 * get defaults through serialization callbacks that the constructor also calls.
 */
using System;
using System.Linq;
using NodeGraph;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace MaterialGenerator
{
    [DataContractAttribute]
    public class TransformDirectionNode : MaterialFragmentNode
    {
        /// <summary>
        /// The space the incoming direction is expressed in; defaults to Tangent.
        /// </summary>
        [DescriptionAttribute("The source coordinate space")]
        [DataMemberAttribute]
        public RotationCoordinateSpace Source
        {
            get;
            set;
        }

        /// <summary>
        /// The space the result is expressed in; defaults to World, so a fresh node maps tangent
        /// space to world space.
        /// </summary>
        [DescriptionAttribute("The target coordinate space")]
        [DataMemberAttribute]
        public RotationCoordinateSpace Target
        {
            get;
            set;
        }

        [DataMemberAttribute]
        private NodeConnector m_DirectionConnector;

        [DataMemberAttribute]
        private NodeConnector m_ResultConnector;
        

        public TransformDirectionNode()
            : base("Transform Direction")
        {
            this.InitializeValueTypes(default(System.Runtime.Serialization.StreamingContext));
            this.InitializeReferenceTypes(default(System.Runtime.Serialization.StreamingContext));
        }

        /// <summary>
        /// Runs before members are read during deserialization, so stored Source and Target values
        /// replace these defaults and missing ones keep them.
        /// </summary>
        [OnDeserializing]
        private void InitializeValueTypes(StreamingContext context)
        {
            Source = RotationCoordinateSpace.Tangent;
            Target = RotationCoordinateSpace.World;
        }

        /// <summary>
        /// Builds each connector field still null, both from the constructor and after
        /// deserialization, and registers it with the base node. Restored connectors are kept.
        /// </summary>
        [OnDeserialized]
        private void InitializeReferenceTypes(StreamingContext context)
        {
            if (null == m_DirectionConnector)
            {
                m_DirectionConnector = new NodeConnector("", ConnectorType.Input);
                m_DirectionConnector.Tag = null;
                base.AddConnector(m_DirectionConnector);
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

            // Both tags are reset first, so any failure below leaves the result null.
            m_DirectionConnector.Tag = null;
            m_ResultConnector.Tag = null;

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
                // Only dimension 3 passes. The check runs before the space pair is looked at, so a
                // wrong-sized input reports this error even for an unsupported pair.
                if (func.GetVectorDimension(direction) != 3)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Direction-input needs to be of type Vector3"));
                    return false;
                }
            }

            ShaderVariable transformedDirection = null;

            if (Source == RotationCoordinateSpace.Tangent)
            {
                if (Target == RotationCoordinateSpace.Tangent)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Source and target coordinate space can not be the same"));
                    return false;
                }
                else if (Target == RotationCoordinateSpace.Local)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Transformation from or to local space is currently not supported."));
                    return false;
                }
                else if (Target == RotationCoordinateSpace.World)
                {
                    // A null here means the helper has already recorded the stage error, so no
                    // second error is added.
                    ShaderVariable NBT = AddNBTMatrixToFunction(effect, shader, func);
                    if (null == NBT)
                    {
                        return false;
                    }
                    // Tangent to World puts the direction first and NBT second; World to Tangent
                    // below uses the opposite order with the same NBT.
                    transformedDirection = func.MultiplyMatrix(direction, NBT);

                }
                else if (Target == RotationCoordinateSpace.View)
                {
                    // Both helpers run before the null check, so in an unsupported stage each adds
                    // its own error.
                    ShaderVariable NBT = AddNBTMatrixToFunction(effect, shader, func);
                    ShaderVariable view = AddViewMatrixToFunction(effect, shader, func);
                    if (null == NBT || null == view)
                    {
                        return false;
                    }
                    ShaderVariable worldDirection = func.MultiplyMatrix(direction, NBT);
                    // Tangent to View chains two products: the direction becomes a world direction
                    // through NBT, then the 3x3 view matrix is applied with the matrix first.
                    transformedDirection = func.MultiplyMatrix(view, worldDirection);
                }
            }
            else if (Source == RotationCoordinateSpace.Local)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Transformation from or to local space is currently not supported."));
                return false;
            }
            else if (Source == RotationCoordinateSpace.World)
            {
                if (Target == RotationCoordinateSpace.Tangent)
                {
                    ShaderVariable NBT = AddNBTMatrixToFunction(effect, shader, func);
                    if (null == NBT)
                    {
                        return false;
                    }
                    transformedDirection = func.MultiplyMatrix(NBT, direction);
                }
                else if (Target == RotationCoordinateSpace.Local)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Transformation from or to local space is currently not supported."));
                    return false;
                }
                else if (Target == RotationCoordinateSpace.World)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Source and target coordinate space can not be the same"));
                    return false;
                }
                else if (Target == RotationCoordinateSpace.View)
                {
                    ShaderVariable view = AddViewMatrixToFunction(effect, shader, func);
                    if (null == view)
                    {
                        return false;
                    }
                    // World to View uses only the view matrix, again as the first operand.
                    transformedDirection = func.MultiplyMatrix(view, direction);
                }
            }
            else if (Source == RotationCoordinateSpace.View)
            {
                if (Target == RotationCoordinateSpace.Tangent)
                {
                    ShaderVariable view = AddViewMatrixToFunction(effect, shader, func);
                    ShaderVariable NBT = AddNBTMatrixToFunction(effect, shader, func);
                    if (null == view || null == NBT)
                    {
                        return false;
                    }
                    // View to Tangent first multiplies the direction by the view matrix, with the
                    // direction first, then multiplies NBT by that result, with NBT first.
                    transformedDirection = func.MultiplyMatrix(NBT,func.MultiplyMatrix(direction, view));
                }
                else if (Target == RotationCoordinateSpace.Local)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Transformation from or to local space is currently not supported."));
                    return false;
                }
                else if (Target == RotationCoordinateSpace.World)
                {
                    ShaderVariable view = AddViewMatrixToFunction(effect, shader, func);
                    if (null == view)
                    {
                        return false;
                    }
                    // View to World puts the direction first, the reverse of World to View's
                    // order.
                    transformedDirection = func.MultiplyMatrix(direction, view);
                }
                else if (Target == RotationCoordinateSpace.View)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Source and target coordinate space can not be the same"));
                    return false;
                }

            }

            // Reached with null when the Source/Target pair matched no branch above.
            if (null == transformedDirection)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Failed to calculate transform. Please talk to Quentin if you get this message."));
                return false;
            }

            // The temporary takes the product's type as reported by MultiplyMatrix.
            ShaderVariable result = func.DeclareVariable(transformedDirection.Type);
            ShaderVariable directionParameter = new ShaderVariable(result.Type, result.Code);

            string resultCode = func.Equalize(directionParameter, transformedDirection).Code;

            func.AddCodeLine(resultCode);
            m_ResultConnector.Tag = result;
            return true;
        }

        /// <summary>
        /// Registers the effect's NBT variable for the vertex or pixel shader and returns it as an
        /// input parameter of func. Any other stage records an error and yields null, which callers
        /// treat as failure.
        /// </summary>
        private ShaderVariable AddNBTMatrixToFunction(Effect effect, Shader shader, ShaderFunction func)
        {
            ShaderVariable NBT = null;
            if (shader == effect.VertexShader)
            {
                NBT = effect.AddVertexNBT();
            }
            else if (shader == effect.PixelShader)
            {
                NBT = effect.AddPixelNBT();
            }
            else
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Can only apply this type of transformation in VertexShader or PixelShader"));
                return null;
            }
            return func.AddInputParameter(NBT);
        }

        /// <summary>
        /// Registers the view matrix for the vertex or pixel shader and returns a 3x3 matrix
        /// expression built from it by CreateMat3x3. Unlike AddNBTMatrixToFunction, it does not add
        /// the matrix as a function parameter. Other stages record an error and return null.
        /// </summary>
        private ShaderVariable AddViewMatrixToFunction(Effect effect, Shader shader, ShaderFunction func)
        {
            ShaderVariable view = null;
            if (shader == effect.VertexShader)
            {
                view = effect.AddVertexViewMatrix();
            }
            else if (shader == effect.PixelShader)
            {
                view = effect.AddPixelViewMatrix();
            }
            else
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Can only apply this type of transformation in VertexShader or PixelShader"));
                return null;
            }
            return func.CreateMat3x3(view);
        }

    }
}
