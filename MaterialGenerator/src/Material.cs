/*
 * Holds a material's render settings and the Effect objects generated for it, one for each pairing
 * of usage and transform type. The constructor stores the shader code generator, derives the GLSL
 * and MSL flags from its type, and fills every Effect slot. The flag getters rely on that, because
 * they read all twelve slots. Usage flags such as UV count and vertex color are reported as the
 * material's own value combined with every effect's value. Merge folds another material into this
 * one by copying its settings, combining its flags and hashes, and adding uniforms not already
 * present.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.ComponentModel.Design;
using System.Security.Permissions;
using System.Linq;
using System.Drawing.Design;
using System.Diagnostics.CodeAnalysis;

using DortaLor;

namespace MaterialGenerator
{
  //----------------------------------------------
  /// \brief Represents a parameter/uniform which needs to be shipped to a shader.
  public class MaterialParameter
  {
    public String ParameterName;
    /// <summary>
    /// Merge matches parameters by this name alone, so two parameters with equal uniform names are
    /// treated as one.
    /// </summary>
    public String UniformName;
    public String GroupName;
    /// <summary>
    /// Merge combines this with |=, so the values act as bit flags.
    /// </summary>
    public EShaderFlag ShaderFlags;
  }


  //------------------------------------------------
  // Contains all the material information.
  //
  // De-composition:
  // 4 usage types (forward, deferred, shadow, depth) x 3 transform types (static, skinned, static instanced).

  public class Material
  {
    //--------------------------------------------
    /// \brief Shader code generator used to generate the shader code.
    public ShaderCodeGenerator ShaderCodeGenerator
    {
      get;
      private set;
    }
    /// <summary>
    /// The array length reuses MAX_PS_TEXTURE_COUNT, which is 12. The constructor fills indices 0–2
    /// with forward, 3–5 with deferred, 6–8 with shadow and 9–11 with depth, each group ordered
    /// static, skinned, static instanced.
    /// </summary>
    public Effect[] Effects = new Effect[MAX_PS_TEXTURE_COUNT];

    public List<MaterialParameter> Parameters;

    public ShadingModel ShadingModel { get; set; }
    public ForwardLightingMode ForwardLightingMode { get; set; }
    public Boolean IsLuminanceEmissive { get; set; }
    public BlendMode BlendMode { get; set; }
    public float AlphaTestClipValue { get; set; }
    public Boolean TwoSided { get; set; }
    public Boolean FlipBackFaceNormals { get; set; }
    public Boolean Wireframe { get; set; }
    public Boolean PolygonOffset { get; set; }

    public DepthFunction DepthFunction { get; set; }
    public Boolean DepthTest { get; set; }
    public Boolean DepthWrite { get; set; }

    public EMaterialPassHint RenderPass { get; set; }
    public Boolean IsDecalMaterial { get; set; }

    public Boolean IsVolumetricDecalMaterial { get; set; }
    public Boolean IsPaintedDecalMaterial { get; set; }

    public Boolean IsBillboarding { get; set; }
    public EBillboardAlignment BillboardAlignment { get; set; }

    public Boolean PostRefractionAlpha { get; set; }
    public Boolean PreAlphaRefraction { get; set; }

    public MMaterialType MaterialType { get; set; }
    public NormalMapSpace NormalMapSpace { get; set; }


    // Material flag usage tracking. Each getter combines the material's own flag with those of all its effects.
    public int UVCount
    {
      get
      {
        // Starts from the material's own count and takes the maximum over all effects: an own
        // count of 1 with effects reporting 0, 2 and 3 gives 3. The setter only changes the own
        // count, so the getter can still return a larger value afterwards.
        int mx = m_UVCount;
        for (int n = 0; n < Material.MAX_PS_TEXTURE_COUNT; ++n)
          mx = Math.Max(mx, Effects[n].UVCount);

        return mx;
      }

      set
      {
        m_UVCount = value;
      }
    }

    public Boolean VertexColorEnabled
    {
      get
      {
        // True if the material or any effect has vertex color enabled. Setting false clears only
        // the material's own flag. The refraction, world position offset and pixel discard flags
        // below follow the same OR pattern.
        Boolean val = m_VertexColorEnabled;
        for (int n = 0; n < Material.MAX_PS_TEXTURE_COUNT; ++n)
          val |= Effects[n].VertexColorEnabled;

        return val;
      }

      set
      {
        m_VertexColorEnabled = value;
      }
    }

    public Boolean IsRefracting
    {
      get
      {
        Boolean val = m_IsRefracting;
        for (int n = 0; n < Material.MAX_PS_TEXTURE_COUNT; ++n)
          val |= Effects[n].IsRefracting;

        return val;
      }

      set
      {
        m_IsRefracting = value;
      }
    }
    public Boolean IsUsingWorldPositionOffset
    {
      get
      {
        Boolean val = m_IsUsingWorldPositionOffset;
        for (int n = 0; n < Material.MAX_PS_TEXTURE_COUNT; ++n)
          val |= Effects[n].IsUsingWorldPositionOffset;

        return val;
      }

      set
      {
        m_IsUsingWorldPositionOffset = value;
      }
    }

    public Boolean IsDiscardingPixels
    {
      get
      {
        Boolean val = m_IsDiscardingPixels;
        for (int n = 0; n < Material.MAX_PS_TEXTURE_COUNT; ++n)
          val |= Effects[n].IsDiscardingPixels;

        return val;
      }

      set
      {
        m_IsDiscardingPixels = value;
      }
    }
    public bool IsGLSL
    {
      get;
      private set;
    }
    public bool IsMSL
    {
      get;
      private set;
    }


    public const int MAX_PS_TEXTURE_COUNT = 12;
    public const int MAX_VS_TEXTURE_COUNT = 4;

    public const int MAX_TEXCOORD_COUNT = 4;

    private int m_UVCount;
    private Boolean m_VertexColorEnabled;
    private Boolean m_IsRefracting;
    private Boolean m_IsUsingWorldPositionOffset;
    private Boolean m_IsDiscardingPixels;


    //--------------------------------------------
    public Material(ShaderCodeGenerator shaderCodeGenerator)
    {
      ShaderCodeGenerator = shaderCodeGenerator;
      // IsGLSL is true when the generator type, cast to ushort, has bit 2 or bit 16 set; IsMSL is
      // true when bit 8 is set.
      IsGLSL = 
        ((ushort)ShaderCodeGenerator.GetGeneratorType() & 2) > 0
        || ((ushort)ShaderCodeGenerator.GetGeneratorType() & 16) > 0;
      IsMSL = ((ushort)ShaderCodeGenerator.GetGeneratorType() & 8) > 0;

      // All twelve slots are filled here because the flag getters and Merge index every slot
      // without a null check.
      Effects[0] = new Effect(this, ETransformType.eTransformType_Static, EShaderUsage.eShaderUsage_Forward, ShaderCodeGenerator);
      Effects[1] = new Effect(this, ETransformType.eTransformType_Skinned, EShaderUsage.eShaderUsage_Forward, ShaderCodeGenerator);
      Effects[2] = new Effect(this, ETransformType.eTransformType_StaticInstanced, EShaderUsage.eShaderUsage_Forward, ShaderCodeGenerator);

      Effects[3] = new Effect(this, ETransformType.eTransformType_Static, EShaderUsage.eShaderUsage_Deferred, ShaderCodeGenerator);
      Effects[4] = new Effect(this, ETransformType.eTransformType_Skinned, EShaderUsage.eShaderUsage_Deferred, ShaderCodeGenerator);
      Effects[5] = new Effect(this, ETransformType.eTransformType_StaticInstanced, EShaderUsage.eShaderUsage_Deferred, ShaderCodeGenerator);

      Effects[6] = new Effect(this, ETransformType.eTransformType_Static, EShaderUsage.eShaderUsage_Shadow, ShaderCodeGenerator);
      Effects[7] = new Effect(this, ETransformType.eTransformType_Skinned, EShaderUsage.eShaderUsage_Shadow, ShaderCodeGenerator);
      Effects[8] = new Effect(this, ETransformType.eTransformType_StaticInstanced, EShaderUsage.eShaderUsage_Shadow, ShaderCodeGenerator);

      Effects[9] = new Effect(this, ETransformType.eTransformType_Static, EShaderUsage.eShaderUsage_Depth, ShaderCodeGenerator);
      Effects[10] = new Effect(this, ETransformType.eTransformType_Skinned, EShaderUsage.eShaderUsage_Depth, ShaderCodeGenerator);
      Effects[11] = new Effect(this, ETransformType.eTransformType_StaticInstanced, EShaderUsage.eShaderUsage_Depth, ShaderCodeGenerator);


      Parameters = new List<MaterialParameter>();
    }


    //--------------------------------------------
    /// \brief May be called multiple times, note that most of the data is linked to static flags so we can't actually merge, but shaders can.
    public void Merge(Material mat)
    {
      // Plain settings are overwritten, so after several merges they hold the last merged
      // material's values. The usage flags after them are combined instead, and since their
      // getters already include each effect's value, the combined result lands in this material's
      // own field: an own UV count of 1, an effect at 2 and the other material at 3 leave the own
      // count at 3.
      ShadingModel = mat.ShadingModel;
      ForwardLightingMode = mat.ForwardLightingMode;
      IsLuminanceEmissive = mat.IsLuminanceEmissive;
      BlendMode = mat.BlendMode;
      AlphaTestClipValue = mat.AlphaTestClipValue;
      TwoSided = mat.TwoSided;
      FlipBackFaceNormals = mat.FlipBackFaceNormals;
      Wireframe = mat.Wireframe;
      PolygonOffset = mat.PolygonOffset;

      DepthFunction = mat.DepthFunction;
      DepthTest = mat.DepthTest;
      DepthWrite = mat.DepthWrite;
      RenderPass = mat.RenderPass;
      
      IsDecalMaterial = mat.IsDecalMaterial;
      IsVolumetricDecalMaterial = mat.IsVolumetricDecalMaterial;
      IsPaintedDecalMaterial = mat.IsPaintedDecalMaterial;
      IsBillboarding = mat.IsBillboarding;
      BillboardAlignment = mat.BillboardAlignment;
      PostRefractionAlpha = mat.PostRefractionAlpha;
      PreAlphaRefraction = mat.PreAlphaRefraction;
      MaterialType = mat.MaterialType;
      NormalMapSpace = mat.NormalMapSpace;


      // Keep the highest UV count.
      UVCount = Math.Max(UVCount, mat.UVCount);

      // If one of the effects has vertex color add it.
      VertexColorEnabled |= mat.VertexColorEnabled;

      // If one of the effects is refracting add it.
      IsRefracting |= mat.IsRefracting;

      // If one of the effects wants world position offset add it.
      IsUsingWorldPositionOffset |= mat.IsUsingWorldPositionOffset;

      // If one of the effects is discarding pixels add it.
      IsDiscardingPixels |= mat.IsDiscardingPixels;

      // Take care of the file hashes and features. 
      for(int i=0;i<MAX_PS_TEXTURE_COUNT;i++)
      {
        // Slots are paired by index, so both materials must use the same effect layout. A hash is
        // copied only when the source shader exists and has a non-empty hash; otherwise the
        // current hash stays. The target effect's shader object must already exist.
        Effect e = Effects[i];
        Effect sourceEffect = mat.Effects[i];

        if (sourceEffect.VertexShader != null && !String.IsNullOrEmpty(sourceEffect.VertexShader.FileHash))
        {
          e.VertexShader.FileHash = sourceEffect.VertexShader.FileHash;
        }

        if (sourceEffect.GeometryShader != null && !String.IsNullOrEmpty(sourceEffect.GeometryShader.FileHash))
        {
          e.GeometryShader.FileHash = sourceEffect.GeometryShader.FileHash;
        }

        if (sourceEffect.PixelShader != null && !String.IsNullOrEmpty(sourceEffect.PixelShader.FileHash))
        {
          e.PixelShader.FileHash = sourceEffect.PixelShader.FileHash;
        }
        
        // Engine parameter flags are OR-ed, so a flag set by any merged effect stays set.
        e.m_EngineParamFlags |= sourceEffect.m_EngineParamFlags;

      }

      // Parameters. Only unique uniform names are added; shader flags of existing ones are combined.
      foreach(var newParam in mat.Parameters)
      {
        // unique becomes true when an existing parameter already has the same uniform name; then
        // only the shader flags are combined and nothing is added. An unmatched parameter is
        // appended as the same object rather than a copy, so later flag combining also changes the
        // instance held by the source material. A repeated name within mat.Parameters matches the
        // entry appended for its first occurrence.
        bool unique = false;
        foreach(var existingParam in Parameters)
        {
          if (newParam.UniformName == existingParam.UniformName)
          {
            existingParam.ShaderFlags |= newParam.ShaderFlags;
            unique = true;
            break;
          }
        }

        if (!unique)
          Parameters.Add(newParam);
      }

    }
  }


}
