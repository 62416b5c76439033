/*
 * Emits pixel-shader code for an opacity that grows with the gap between the scene depth read from
 * a depth texture and the current pixel's depth, divided by a distance. The distance comes from
 * the Distance input, or from the Distance property when that input has no link.
 * UpdateMaterialFragmentNode first checks that it runs in the pixel shader of an additive or
 * alpha-blended material. It then samples scene depth at the pixel UV, optionally shifted by the
 * Refraction input, and falls back to an unshifted sample when the shifted one gives a negative
 * gap. The result variable goes on the output connector's Tag for downstream nodes to read.
 */
using System.Linq;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
	[DataContract]
	public class DepthDifferenceBlendNode : MaterialFragmentNode
	{
		[DataMember]
		private NodeConnector m_DistanceConnector;
		
		[DataMember]
		private NodeConnector m_RefractionConnector;
		
		[DataMember]
		private NodeConnector m_OutputConnector;
		
		[DataMember]
		public float Distance { get; set; }
		
		[DataMember]
		public bool Saturate { get; set; }
		
		public DepthDifferenceBlendNode() : base("Depth Difference Blend")
		{
			InitializeValueTypes(new StreamingContext());
			InitializeReferenceTypes(new StreamingContext());
		}

		/// <summary>
		/// DataContract deserialization does not run the constructor, so this hook sets the
		/// property defaults before serialized values overwrite them; the constructor calls it
		/// directly to get the same defaults.
		/// </summary>
		[OnDeserializing]
		void InitializeValueTypes(StreamingContext context)
		{
			Distance = 1.0f;
			Saturate = true;
		}

		/// <summary>
		/// Creates only the connectors the deserialized data did not supply, so loaded connectors
		/// keep their connections while a new instance gets all three.
		/// </summary>
		[OnDeserialized]
		void InitializeReferenceTypes(StreamingContext context)
		{
			if (m_DistanceConnector == null)
			{
				m_DistanceConnector = new NodeConnector("Distance", ConnectorType.Input);
				AddConnector(m_DistanceConnector);
			}
			
			if (m_RefractionConnector == null)
			{
				m_RefractionConnector = new NodeConnector("Refraction", ConnectorType.Input);
				AddConnector(m_RefractionConnector);
			}
			
			if (m_OutputConnector == null)
			{
				m_OutputConnector = new NodeConnector("", ConnectorType.Output);
				AddConnector(m_OutputConnector);
			}
		}

		/// <summary>
		/// On any rejected input this adds an entry to m_Errors and returns false; the output Tag
		/// then stays null, so nodes reading it get no variable.
		/// </summary>
		public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
		{
			m_Errors.Clear();
			
			// Cleared before any check so a failed run leaves no stale variable from an earlier
			// pass.
			m_DistanceConnector.Tag = null;
			m_OutputConnector.Tag = null;
			
			if (shader != effect.PixelShader)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "Depth Difference Blend can only be used in the pixel shader."));
				return false;
			}
			
			// Only Additive, AlphaBlend and AlphaSeparate pass; any other blend mode is rejected.
			if (material.BlendMode != BlendMode.Additive 
				&& material.BlendMode != BlendMode.AlphaBlend
				&& material.BlendMode != BlendMode.AlphaSeparate)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "Depth Difference Blend can only be used on Additive or AlphaBlend materials."));
				return false;
			}
			
			ShaderVariable d = null;
			
			// Only the first connection is read; with no link, the Distance property becomes a
			// float literal, 1.0 by default.
			if (m_DistanceConnector.Connected)
				d = m_DistanceConnector.Connections.First().From.Tag as ShaderVariable;
			else
				d = func.CreateFloat(Distance);
			
			// The later divide needs a scalar, so a float2 or wider Distance input is rejected.
			if (func.GetVectorDimension(d) != 1)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "Distance-input has to be a float value."));
				return false;
			}

			ShaderVariable cp = new ShaderVariable(Types.Float4, "global_ViewInfo", null);
			effect.PixelShader.AddPixelGlobalConstants(cp);
			
			// near is the X component of global_ViewInfo, and it scales the sampled depth below.
			ShaderVariable near = func.Mask(cp, Components.X, Components.None, Components.None, Components.None);
			ShaderVariable far = func.Mask(cp, Components.Z, Components.W, Components.None, Components.None);
			
			func.AddCommentLine("DepthDifferenceBlend");

			ShaderVariable uv = effect.AddPixelUVPosition();
			ShaderVariable uvVar = func.AddInputParameter(uv);
			
			ShaderVariable depth = effect.AddPixelDepth();
			ShaderVariable depthVar = func.AddInputParameter(depth);
			
			ShaderVariable uvFinal = null;
			ShaderVariable refractionVar = null;
			
			if (m_RefractionConnector.Connected)
				refractionVar = m_RefractionConnector.Connections.First().From.Tag as ShaderVariable;
			
			// A Refraction link whose source Tag holds no ShaderVariable is treated like no link,
			// and the plain UV is used.
			if (refractionVar != null)
			{
				if (refractionVar.Type != Types.Float && refractionVar.Type != Types.Float2)
				{
					m_Errors.Add(new MaterialFragmentNodeError(this, "Refraction-input needs to be a Float or a Float2 value."));
					return false;
				}
				
				// For a Float2 offset the generated code negates its Y component before the add,
				// so an offset of (0.1, 0.2) shifts the UV by (0.1, -0.2); a Float offset is added
				// as it is.
				if (refractionVar.Type == Types.Float2)
				{
					ShaderVariable refractionV = func.Mask(refractionVar, Components.Y, Components.None, Components.None, Components.None);
					func.AddCommentLine("Y direction of refractionOffset is negated because V component of UV is in other direction.");
					func.AddCodeLine(func.Equalize(refractionV, func.Negate(refractionV)).Code);
				}
				
				ShaderVariable uvRefracted = func.Add(uvVar, refractionVar);
				
				// The shifted UV is stored in its own variable of the sum's type, which the depth
				// sample below reads.
				uvFinal = func.DeclareVariable(uvRefracted.Type);
				ShaderVariable uvFinalAssignable = new ShaderVariable(uvFinal.Type, uvFinal.Code, null);
				func.AddCodeLine(func.Equalize(uvFinalAssignable, uvRefracted).Code);
			}
			else
				uvFinal = uvVar;
			
			ShaderVariable depthSceneVar = effect.AddPixelSceneDepthSampler();
			// The sampler state name is derived from point filtering and mirror addressing, and
			// that same name is declared as a shader global and registered as an effect parameter
			// so both refer to one sampler.
			string cp1 = Texture2DNode.GetSamplerStateParameterName(TextureFilterOverride.Point, TextureAddressMode.Mirror);
			ShaderVariable depthSamplerVar;
			shader.AddGlobalVariable(Types.SamplerState, cp1, out  depthSamplerVar);
			
			MaterialSamplerStateParameter depthParameter = new MaterialSamplerStateParameter(cp1, "", TextureFilterOverride.Point, TextureAddressMode.Mirror);
			effect.AddParameter(ref depthParameter);
			
			// Only the X channel of the depth texture is read, and it is scaled by near to give
			// the scene depth compared against the pixel depth.
			ShaderVariable depthSceneFinal = func.Sample2DTexture(depthSceneVar.VariableName, depthSamplerVar, uvFinal);
			depthSceneFinal = func.Mask(depthSceneFinal, Components.X, Components.None, Components.None, Components.None);
			depthSceneFinal = func.Multiply(depthSceneFinal, near);
			
			ShaderVariable depthSceneCurr = func.DeclareVariable(depthSceneFinal.Type);
			ShaderVariable depthSceneCurrAssignable = new ShaderVariable(depthSceneCurr.Type, depthSceneCurr.Code, null);
			func.AddCodeLine(func.Equalize(depthSceneCurrAssignable, depthSceneFinal).Code);
			
			// The gap is scene depth minus pixel depth; for example, scene 5.0 and pixel 4.2 give
			// 0.8, and the gap is negative whenever the sampled scene depth is the smaller one.
			ShaderVariable depthSceneDiff = func.Subtract(depthSceneCurr, depthVar);
			ShaderVariable depthSceneDiffVar = func.DeclareVariable(depthSceneDiff.Type);
			ShaderVariable depthSceneDiffAssignable = new ShaderVariable(depthSceneDiffVar.Type, depthSceneDiffVar.Code, null);
			func.AddCodeLine(func.Equalize(depthSceneDiffAssignable, depthSceneDiff).Code);
			
			// depthSceneDiffRes starts as the shifted gap and is what the opacity is built from;
			// the branch below may overwrite it.
			ShaderVariable depthSceneDiffRes = func.DeclareVariable(depthSceneDiffVar.Type);
			ShaderVariable depthSceneDiffResAssignable = new ShaderVariable(depthSceneDiffRes.Type, depthSceneDiffRes.Code, null);
			func.AddCodeLine(func.Equalize(depthSceneDiffResAssignable, depthSceneDiffVar).Code);
			
			if (refractionVar != null)
			{
				// When refraction makes the gap negative (for example, the shifted UV finds scene
				// depth 3.0 against pixel depth 4.0), the generated code resamples at the
				// unshifted UV and uses that gap instead. This branch is emitted only when a
				// refraction offset exists.
				func.OpenIfStatement(func.LessThan(depthSceneDiffVar, func.CreateFloat(0.0f)));
				
				ShaderVariable depthSceneFinalNoOffset = func.Sample2DTexture(depthSceneVar.VariableName, depthSamplerVar, uvVar);
				depthSceneFinalNoOffset = func.Mask(depthSceneFinalNoOffset, Components.X, Components.None, Components.None, Components.None);
				depthSceneFinalNoOffset = func.Multiply(depthSceneFinalNoOffset, near);
				
				ShaderVariable depthSceneCurrNoOffset = func.DeclareVariable(depthSceneFinalNoOffset.Type);
				ShaderVariable depthSceneCurrNoOffsetAssignable = new ShaderVariable(depthSceneCurrNoOffset.Type, depthSceneCurrNoOffset.Code, null);
				func.AddCodeLine(func.Equalize(depthSceneCurrNoOffsetAssignable, depthSceneFinalNoOffset).Code);
				
				ShaderVariable depthSceneDiffNoOffset = func.Subtract(depthSceneCurrNoOffset, depthVar);
				ShaderVariable depthSceneDiffVarNoOffset = func.DeclareVariable(depthSceneDiffNoOffset.Type);
				ShaderVariable depthSceneDiffNoOffsetAssignable = new ShaderVariable(depthSceneDiffVarNoOffset.Type, depthSceneDiffVarNoOffset.Code, null);
				func.AddCodeLine(func.Equalize(depthSceneDiffNoOffsetAssignable, depthSceneDiffNoOffset).Code);
				
				func.AddCodeLine(func.Equalize(depthSceneDiffRes, depthSceneDiffVarNoOffset).Code);
				
				func.CloseStatement();
			}

			// The divisor is kept at 0.0001 or more so a zero or negative Distance cannot divide
			// by zero; a gap of 0.8 with Distance 2 gives 0.4, and a gap of 3 with Distance 1
			// gives 3.
			ShaderVariable depthDiffOpacity = func.Divide(depthSceneDiffRes, func.Max(d, func.CreateFloat(0.0001f)));
			
			// Saturate clamps the ratio to 0..1, so the 3 above becomes 1 and negative gaps become
			// 0.
			if (Saturate)
				depthDiffOpacity = func.Saturate(depthDiffOpacity);
					
			ShaderVariable depthDiffOpacityResult = func.DeclareVariable(depthDiffOpacity.Type);
			ShaderVariable depthDiffOpacityResultAssignable = new ShaderVariable(depthDiffOpacityResult.Type, depthDiffOpacityResult.Code, null);
			
			func.AddCodeLine(func.Equalize(depthDiffOpacityResultAssignable, depthDiffOpacity).Code);
			
			func.AddCommentLine("~DepthDifferenceBlend");
			func.AddEmptyLine();
			
			// The Tag is set only after every code line is written, so it names a variable that
			// exists in the generated function.
			m_OutputConnector.Tag = depthDiffOpacityResult;
			return true;
		}
	}
}
