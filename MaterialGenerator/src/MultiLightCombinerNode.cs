/*
 * Generates per-pixel shader code that computes a scalar light falloff for up to four lights and
 * merges the results into one float output. Connectors are created by the constructor or, after
 * deserialization, for any connector field the stream left null. Each update reads its inputs from
 * the Tag of the first connection on every input connector. It then validates the required inputs
 * and their types, and emits a reciprocal of the max radius shared by all lights. For each
 * connected light it calls ComputeAttenuation and folds the result into a running value with
 * AccumulateNode.Accumulate, adding or taking the maximum according to CombineMode. The combined
 * value is finally copied into a declared variable, which becomes the output tag.
 */
using NodeGraph;
using System.Linq;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    [DataContractAttribute]
    public class MultiLightCombinerNode : MaterialFragmentNode
    {
        /// <summary>
        /// Each light input must be a float4. Its xyz is treated as a world position and compared
        /// with the pixel's world position, and its w multiplies the final attenuation, so a light
        /// with w = 0 contributes nothing.
        /// </summary>
        [DataMemberAttribute]
        private NodeConnector m_Light0PositionConnector = null;
        [DataMemberAttribute]
        private NodeConnector m_Light1PositionConnector = null;
        [DataMemberAttribute]
        private NodeConnector m_Light2PositionConnector = null;
        [DataMemberAttribute]
        private NodeConnector m_Light3PositionConnector = null;
        /// <summary>
        /// Tagged with the declared float holding the combined attenuation after a successful
        /// update, and null after any failed one.
        /// </summary>
        [DataMemberAttribute]
        private NodeConnector m_ResultConnector = null;
        /// <summary>
        /// Required float input. Its reciprocal scales the light distance so that the falloff
        /// reaches zero at this radius.
        /// </summary>
        [DataMemberAttribute]
        private NodeConnector m_MaxRadiusConnector = null;
        /// <summary>
        /// The min and max float3 bounds are only used when UseRelativePositionClamping is set.
        /// They clamp the light-minus-pixel vector per component before its length is taken.
        /// </summary>
        [DataMemberAttribute]
        private NodeConnector m_MinRelativePositionConnector = null;
        [DataMemberAttribute]
        private NodeConnector m_MaxRelativePositionConnector = null;

        /// <summary>
        /// When true, the facing term uses the absolute value of the dot product between the normal
        /// and the light direction, so light arriving from behind the surface still counts. When
        /// false, negative values are saturated to zero.
        /// </summary>
        [DataMemberAttribute]
        public bool TwoSided { get; set; }

        /// <summary>
        /// Add sums the per-light attenuations; any other value makes the node take the maximum
        /// instead.
        /// </summary>
        [DataMemberAttribute]
        public CombineMode CombineMode { get; set; }

        [DataMemberAttribute]
        public bool UseRelativePositionClamping { get; set; }

        /// <summary>
        /// Calls both serialization hooks directly, so a new node gets the same defaults and the
        /// full connector set that a deserialized one ends up with.
        /// </summary>
        public MultiLightCombinerNode() : base("MultiLightCombiner")
        {
            this.InitializeValueTypes(new StreamingContext());
            this.InitializeReferenceTypes(new StreamingContext());
        }

        /// <summary>
        /// Runs before members are read, so these defaults remain only for properties the stream
        /// does not supply.
        /// </summary>
        [OnDeserializing]
        private void InitializeValueTypes(StreamingContext context)
        {
            this.TwoSided = false;
            this.CombineMode = CombineMode.Add;
            this.UseRelativePositionClamping = false;
        }

        /// <summary>
        /// Runs after members are read. Each connector is created and registered only when its
        /// field is still null, so a stream lacking any connector field still yields a complete
        /// node, and connectors read from the stream are not added again here.
        /// </summary>
        [OnDeserialized]
        private void InitializeReferenceTypes(StreamingContext context)
        {
            if (m_Light0PositionConnector == null)
            {
                m_Light0PositionConnector = new NodeConnector("Light 0 Position/Mask", ConnectorType.Input);
                m_Light0PositionConnector.Tag = null;
                this.AddConnector(m_Light0PositionConnector);
            }
            if (m_Light1PositionConnector == null)
            {
                m_Light1PositionConnector = new NodeConnector("Light 1 Position/Mask", ConnectorType.Input);
                m_Light1PositionConnector.Tag = null;
                this.AddConnector(m_Light1PositionConnector);
            }
            if (m_Light2PositionConnector == null)
            {
                m_Light2PositionConnector = new NodeConnector("Light 2 Position/Mask", ConnectorType.Input);
                m_Light2PositionConnector.Tag = null;
                this.AddConnector(m_Light2PositionConnector);
            }
            if (m_Light3PositionConnector == null)
            {
                m_Light3PositionConnector = new NodeConnector("Light 3 Position/Mask", ConnectorType.Input);
                m_Light3PositionConnector.Tag = null;
                this.AddConnector(m_Light3PositionConnector);
            }

            if (m_ResultConnector == null)
            {
                m_ResultConnector = new NodeConnector("Out", ConnectorType.Output);
                m_ResultConnector.Tag = null;
                this.AddConnector(m_ResultConnector);
            }
            if (m_MaxRadiusConnector == null)
            {
                m_MaxRadiusConnector = new NodeConnector("Max Radius", ConnectorType.Input);
                m_MaxRadiusConnector.Tag = null;
                this.AddConnector(m_MaxRadiusConnector);
            }
            if (m_MinRelativePositionConnector == null)
            {
                m_MinRelativePositionConnector = new NodeConnector("Min Relative Position", ConnectorType.Input);
                m_MinRelativePositionConnector.Tag = null;
                this.AddConnector(m_MinRelativePositionConnector);
            }
            if (m_MaxRelativePositionConnector == null)
            {
                m_MaxRelativePositionConnector = new NodeConnector("Max Relative Position", ConnectorType.Input);
                m_MaxRelativePositionConnector.Tag = null;
                this.AddConnector(m_MaxRelativePositionConnector);
            }
        }

        /// <summary>
        /// Emits code for one light and returns the attenuation expression: saturate(1 - distance *
        /// invMaxRadius), times a facing term, times the light's w. For example, distance 5 with
        /// max radius 10 gives a falloff of 0.5. A normal 60 degrees away from the light direction
        /// gives a facing factor of 0.5, and w = 1 leaves a final value of 0.25.
        /// </summary>
        private ShaderVariable ComputeAttenuation(ShaderFunction func, ShaderVariable worldPosition, ShaderVariable worldNormal,
            ShaderVariable lightPosition, ShaderVariable invMaxRadius,
            ShaderVariable minRelativePosition, ShaderVariable maxRelativePosition)
        {
            // The handle rebuilt from the declaration's Code is the target of the assignment
            // emitted below, while later expressions read through the declared variable itself.
            ShaderVariable localLightDirectionVariable = func.DeclareVariable(Types.Float3);
            ShaderVariable localLightDirection = new ShaderVariable(localLightDirectionVariable.Type, localLightDirectionVariable.Code, null);
            // The vector from the pixel to the light uses only xyz, because w carries the on/off
            // mask and must not affect the direction.
            var pos = func.Subtract(func.Mask(lightPosition, Components.X, Components.Y, Components.Z, Components.None),
                func.Mask(worldPosition, Components.X, Components.Y, Components.Z, Components.None));
            // Clamping happens before the length is taken, so it limits both the distance and the
            // direction used for the facing term.
            if (this.UseRelativePositionClamping)
                pos = func.Clamp(pos, minRelativePosition, maxRelativePosition);
            func.AddCodeLine(func.Equalize(localLightDirection, pos).Code);

            // The distance is stored in its own variable because both the falloff and the
            // direction normalization below reuse it.
            ShaderVariable distanceVariable = func.DeclareVariable(Types.Float);
            ShaderVariable distance = new ShaderVariable(distanceVariable.Type, distanceVariable.Code, null);
            func.AddCodeLine(func.Equalize(distance, func.Length(localLightDirectionVariable)).Code);

            // Linear falloff clamped to [0,1]. A distance of 0 gives 1, and a distance at or
            // beyond the max radius gives 0. For example, radius 8 and distance 2 give 1 - 2 *
            // 0.125 = 0.75.
            var att = func.Saturate(func.Subtract(func.CreateFloat(1.0f), func.Multiply(distanceVariable, invMaxRadius)));

            if (this.TwoSided)
            {
                // Dividing the light vector by distance + 1e-23 normalizes it, and the tiny term
                // keeps a pixel lying exactly at the light position from dividing by zero.
                att = func.Multiply(att, func.Abs(func.Dot(worldNormal,
                    func.Multiply(localLightDirectionVariable, func.Divide(func.CreateFloat(1.0f),
                    func.Add(distanceVariable, func.CreateFloat(1e-23f))))
                    )));
            }
            else
            {
                // Saturate turns a negative dot product into zero, so surfaces facing away from
                // the light receive no contribution in one-sided mode.
                att = func.Multiply(att, func.Saturate(func.Dot(worldNormal,
                    func.Multiply(localLightDirectionVariable, func.Divide(func.CreateFloat(1.0f),
                    func.Add(distanceVariable, func.CreateFloat(1e-23f))))
                    )));
            }

            // mask out non existing lights
            att = func.Multiply(att, func.Mask(lightPosition, Components.W, Components.None, Components.None, Components.None));

            // Only an expression is returned; the caller assigns it to its own declared float
            // before accumulating.
            return att;
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            // Clears errors from the previous update.
            m_Errors.Clear();

            // Cleared before any check, so every early return leaves the output without a
            // variable.
            m_ResultConnector.Tag = null;

            // The computation needs the pixel world position and normal, so the node refuses to
            // generate code for the vertex shader.
            if (shader == effect.VertexShader)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this,
                    "Can not use MultiLightCombiner node in Vertex Shader"));
                return false;
            }

            ShaderVariable light0PositionVariable = null;
            ShaderVariable light1PositionVariable = null;
            ShaderVariable light2PositionVariable = null;
            ShaderVariable light3PositionVariable = null;
            ShaderVariable maxRadiusVariable = null;
            ShaderVariable minRelativePosition = null;
            ShaderVariable maxRelativePosition = null;

            if (m_Light0PositionConnector.Connected)
            {
                // Only the first connection is read. A tag that is not a ShaderVariable becomes
                // null here, which the checks below treat the same as an unwired input.
                light0PositionVariable = m_Light0PositionConnector.Connections.First().From.Tag as ShaderVariable;
            }
            if (m_Light1PositionConnector.Connected)
            {
                light1PositionVariable = m_Light1PositionConnector.Connections.First().From.Tag as ShaderVariable;
            }
            if (m_Light2PositionConnector.Connected)
            {
                light2PositionVariable = m_Light2PositionConnector.Connections.First().From.Tag as ShaderVariable;
            }
            if (m_Light3PositionConnector.Connected)
            {
                light3PositionVariable = m_Light3PositionConnector.Connections.First().From.Tag as ShaderVariable;
            }
            if (m_MaxRadiusConnector.Connected)
            {
                maxRadiusVariable = m_MaxRadiusConnector.Connections.First().From.Tag as ShaderVariable;
            }
            if (m_MinRelativePositionConnector.Connected)
            {
                minRelativePosition = m_MinRelativePositionConnector.Connections.First().From.Tag as ShaderVariable;
            }
            if (m_MaxRelativePositionConnector.Connected)
            {
                maxRelativePosition = m_MaxRelativePositionConnector.Connections.First().From.Tag as ShaderVariable;
            }

            // The max radius is mandatory. Both an unwired input and an upstream node that
            // produced no variable report the same "not connected" error.
            if (maxRadiusVariable == null)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this,
                    "Value-input not connected"));
                return false;
            }
            if (maxRadiusVariable.Type != Types.Float)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this,
                    "Value-input need to be a float"));
                return false;
            }

            // The bounds are only required when clamping is on. Otherwise they may remain null,
            // because ComputeAttenuation reads them only under the same flag.
            if (this.UseRelativePositionClamping)
            {
                if (minRelativePosition == null)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this,
                        "Min-relative-input not connected"));
                    return false;
                }
                if (minRelativePosition.Type != Types.Float3)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this,
                        "Min-relative-input need to be a float3"));
                    return false;
                }
                if (maxRelativePosition == null)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this,
                        "Max-relative-input not connected"));
                    return false;
                }
                if (maxRelativePosition.Type != Types.Float3)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this,
                        "Max-relative-input need to be a float3"));
                    return false;
                }
            }

            // Each light input is optional on its own, but any light that is present must be a
            // float4, since its w is used as the mask.
            if (light0PositionVariable != null && light0PositionVariable.Type != Types.Float4)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this,
                    "light0-position-mask-input needs to be a float4"));
                return false;
            }
            if (light1PositionVariable != null && light1PositionVariable.Type != Types.Float4)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this,
                    "light1-position-mask-input needs to be a float4"));
                return false;
            }
            if (light2PositionVariable != null && light2PositionVariable.Type != Types.Float4)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this,
                    "light2-position-mask-input needs to be a float4"));
                return false;
            }
            if (light3PositionVariable != null && light3PositionVariable.Type != Types.Float4)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this,
                    "light3-position-mask-input needs to be a float4"));
                return false;
            }

            // At least one light is required. Without one, resultVariable would stay null and the
            // final declaration below would have no type to use.
            if (light0PositionVariable == null && light1PositionVariable == null && light2PositionVariable == null && light3PositionVariable == null)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this,
                    "No light input connected"));
                return false;
            }

            // Comment line emitted into the generated shader.
            func.AddCommentLine("Custom Material Lighting");

            ShaderVariable resultVariable = null;

            // Generator calls inside this block can throw ShaderGenerateException, which is turned
            // into a node error and a false return.
            try
            {
                // Adds the world position and normalized world normal to the effect's pixel inputs
                // and obtains references that can be used inside this function.
                ShaderVariable worldPosition = effect.AddPixelWorldPosition();
                ShaderVariable worldPositionRef = func.AddInputParameter(worldPosition);

                ShaderVariable worldNormal = effect.AddPixelWorldNormalNormalized();
                ShaderVariable worldNormalRef = func.AddInputParameter(worldNormal);

                // 1 / maxRadius is computed once and shared by every light, so each falloff needs
                // a multiply instead of a divide. For example, a max radius of 4 stores 0.25.
                ShaderVariable invMaxRadiusVariable = func.DeclareVariable(maxRadiusVariable.Type);
                ShaderVariable invMaxRadius = new ShaderVariable(invMaxRadiusVariable.Type, invMaxRadiusVariable.Code, null);
                func.AddCodeLine(func.Equalize(invMaxRadius, func.Divide(func.CreateFloat(1.0f), maxRadiusVariable)).Code);

                // Maps the node setting onto the accumulation mode; anything other than
                // CombineMode.Add falls back to Max.
                AccumulateMode accumulateMode = this.CombineMode == CombineMode.Add ? AccumulateMode.Add : AccumulateMode.Max;

                if (light0PositionVariable != null)
                {
                    // Each light's attenuation is assigned to its own declared float, so the
                    // accumulated expression refers to a named variable instead of the full
                    // attenuation expression.
                    ShaderVariable attenuationVariable = func.DeclareVariable(Types.Float);
                    ShaderVariable attenuation = new ShaderVariable(attenuationVariable.Type, attenuationVariable.Code, null);
                    var att = this.ComputeAttenuation(func, worldPositionRef, worldNormalRef, light0PositionVariable, invMaxRadiusVariable, minRelativePosition, maxRelativePosition);
                    func.AddCodeLine(func.Equalize(attenuation, att).Code);

                    // resultVariable carries the running combination from one connected light to
                    // the next, in the order light 0 to light 3, skipping unwired lights.
                    resultVariable = AccumulateNode.Accumulate(func, accumulateMode, resultVariable, attenuationVariable);
                }

                // Same steps as for light 0, skipped when this input is unwired.
                if (light1PositionVariable != null)
                {
                    ShaderVariable attenuationVariable = func.DeclareVariable(Types.Float);
                    ShaderVariable attenuation = new ShaderVariable(attenuationVariable.Type, attenuationVariable.Code, null);
                    var att = this.ComputeAttenuation(func, worldPositionRef, worldNormalRef, light1PositionVariable, invMaxRadiusVariable, minRelativePosition, maxRelativePosition);
                    func.AddCodeLine(func.Equalize(attenuation, att).Code);

                    resultVariable = AccumulateNode.Accumulate(func, accumulateMode, resultVariable, attenuationVariable);
                }

                if (light2PositionVariable != null)
                {
                    ShaderVariable attenuationVariable = func.DeclareVariable(Types.Float);
                    ShaderVariable attenuation = new ShaderVariable(attenuationVariable.Type, attenuationVariable.Code, null);
                    var att = this.ComputeAttenuation(func, worldPositionRef, worldNormalRef, light2PositionVariable, invMaxRadiusVariable, minRelativePosition, maxRelativePosition);
                    func.AddCodeLine(func.Equalize(attenuation, att).Code);

                    resultVariable = AccumulateNode.Accumulate(func, accumulateMode, resultVariable, attenuationVariable);
                }

                if (light3PositionVariable != null)
                {
                    ShaderVariable attenuationVariable = func.DeclareVariable(Types.Float);
                    ShaderVariable attenuation = new ShaderVariable(attenuationVariable.Type, attenuationVariable.Code, null);
                    var att = this.ComputeAttenuation(func, worldPositionRef, worldNormalRef, light3PositionVariable, invMaxRadiusVariable, minRelativePosition, maxRelativePosition);
                    func.AddCodeLine(func.Equalize(attenuation, att).Code);

                    resultVariable = AccumulateNode.Accumulate(func, accumulateMode, resultVariable, attenuationVariable);
                }
            }
            catch (ShaderGenerateException e)
            {
                resultVariable = null;

                m_Errors.Add(new MaterialFragmentNodeError(this, e.Message));
                return false;
            }

            // The combined value is copied into a declared variable of the same type, and that
            // variable becomes the tag downstream nodes read.
            ShaderVariable destVariable = func.DeclareVariable(resultVariable.Type);
            ShaderVariable destFloat = new ShaderVariable(destVariable.Type, destVariable.Code, destVariable.Code);
            func.AddCodeLine(func.Equalize(destFloat, resultVariable).Code);

            m_ResultConnector.Tag = destVariable;

            return true;
        }
    }
}
