/*
 * A material graph node that samples a 2D texture using the pixel's local position as its
 * coordinates, and exposes the sample as RGB, R, G, B and A outputs plus an optional Tiling input.
 * The TextureGUID setter resolves the texture resource, rejects cube textures, may reset
 * compression and luminance, and refreshes the displayed name. The constructor and the
 * deserialization hooks share two initializers: value defaults are set first, then connectors are
 * created only if they are absent, and m_bInitialized is set at the end.
 * UpdateMaterialFragmentNode checks the resource and the tiling input, declares and registers the
 * sampler and texture globals, and emits the sampling code. It stores the generated variables in
 * the output connector tags so downstream nodes can read them.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using GeomDrawing = System.Drawing;
using AlnoTix;
using DortaLor;
using BelraLor;
using BelraLor.UI;

namespace MaterialGenerator
{
  #region TerrainBaseTexture2DNode
  //-------------------------------------------------
  // TerrainBaseTexture2DNode
  //-------------------------------------------------
  /// <summary>
  /// Node that samples a 2D texture
  /// </summary>
  [DataContract]
  public class TerrainBaseTexture2DNode : MaterialFragmentParameterNode
  {
    #region Private data members
    //-------------------------------------------------
    // Private data members
    //-------------------------------------------------        
    private string m_TextureGUID;

    //-------------------------------------------------
    // Serialized data members
    //-------------------------------------------------   
    [DataMember]
    private NodeGraph.NodeConnector m_OutputRGB;
    [DataMember]
    private NodeGraph.NodeConnector m_OutputR;
    [DataMember]
    private NodeGraph.NodeConnector m_OutputG;
    [DataMember]
    private NodeGraph.NodeConnector m_OutputB;
    [DataMember]
    private NodeGraph.NodeConnector m_OutputA;
    /// <summary>
    /// Optional input connector; only its first connection is read, and it must carry a Float or
    /// Float2 that scales the texture coordinates.
    /// </summary>
    [DataMember]
    private NodeGraph.NodeConnector m_Tiling;

    // Flag need to be set if any extra variables need to initialized
    private bool m_bInitialized = false;
    #endregion

    #region Public properties
    //-------------------------------------------------
    // Public properties
    //-------------------------------------------------
    [Editor(typeof(TextureResourceTypeEditor), typeof(UITypeEditor))]
    [Description("The texture GUID.")]
    [DataMember]
    public string TextureGUID
    {
      // The getter returns an empty string rather than null once a null or empty value has been
      // assigned.
      get { return m_TextureGUID; }
      set
      {
        // bSetTextureGuidToNull becomes true only when a non-cube resource is found; while it
        // stays false, the block at the end clears the image and file name.
        bool bSetTextureGuidToNull = false;
        // Null and empty both skip the lookup, clear the stored GUID and fall through to clearing
        // the image.
        if ((value != String.Empty) && (value != null))
        {
          // Get resource
          Guid textureGuid;
          // A malformed GUID string is reported through the ErrorService and the setter returns,
          // so the previous GUID, image and name stay unchanged.
          try
          {
            textureGuid = new Guid(value);
          }
          catch (Exception e)
          {
            (AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService(
              typeof(ErrorService)) as ErrorService).
              Msg(e.ToString());
            return;
          }

          // An unknown GUID yields null here; the value is still stored below, but the image and
          // file name are cleared.
          TextureResource textureResource =
            ResourceManager.Instance.ResourceBank.GetResource(textureGuid)
            as TextureResource;

          if (textureResource != null)
          {
            // Cannot set cube textures
            if (textureResource.IsCube)
            {
              // Returning here leaves the GUID, image and name exactly as they were before the
              // assignment.
              return;
            }

            bSetTextureGuidToNull = true;

            // [BEGIN BACKWARD COMPATIBILITY CODE]

            string filename = BelraLor.Path.GetFileNameWithoutExtension(textureResource.SourceFile);
            // m_bInitialized stays false until InitializeReferenceTypes finishes, so a GUID
            // assigned before that point leaves the stored compression and luminance settings
            // alone.
            if (m_bInitialized)
            {
              // The match is case-sensitive and may fall anywhere in the name: "rock_NM" or
              // "rock_NM_2" selects NormalMap, while "rock_nm" or "rock" selects Default.
              if (filename.Contains("_NM"))
              {
                TextureCompression = TextureCompression.NormalMap;
              }
              else
              {
                TextureCompression = TextureCompression.Default;
              }

              IsLuminance = false;
            }

            // [END BACKWARD COMPATIBILITY]

            // Set image properties
            if (Image != null)
            {
              // The previous image is disposed before the reference is dropped; no new image is
              // loaded here, and only ImageFileName points to the new source.
              Image.Dispose();
            }
            Image = null;
            ImageFileName = textureResource.SourceFile;
          }

          // Reached for both found and not-found resources, so an unresolved GUID is still kept
          // and is reported later by UpdateMaterialFragmentNode.
          m_TextureGUID = value;
        }
        else
        {
          // Normalizing null to String.Empty keeps the later comparisons against String.Empty
          // valid.
          m_TextureGUID = String.Empty;
        }

        // This covers the empty-value path and the resource-not-found path.
        if (!bSetTextureGuidToNull)
        {
          if (Image != null)
          {
            Image.Dispose();
          }
          Image = null;
          ImageFileName = String.Empty;
        }

        // Called last so the node name reflects the ImageFileName that was just set or cleared.
        RefreshName();
      }
    }

    /// <summary>
    /// Type of texture compression to use.
    /// </summary>
    [Description("The texture format.")]
    [DataMember]
    public TextureCompression TextureCompression
    {
      get;
      set;
    }

    /// <summary>
    /// Per texture filtering override. If set the value will be used over sampler values.
    /// </summary>
    [Description("Texture Filtering")]
    [DataMember]
    public TextureFilterOverride TextureFilterOverride
    {
      get;
      set;
    }

    /// <summary>
    /// Per texture V address mode override. If set the value will be used over sampler values.
    /// </summary>
    [Description("Texture Address Mode")]
    [DataMember]
    public TextureAddressMode TextureAddressMode
    {
      get;
      set;
    }

    /// <summary>
    /// Ignores this texture when calculating texture density.
    /// </summary>
    [Description("Ignore this texture when calculating texture density.")]
    [DataMember]
    public bool IgnoreTexelDensity
    {
      get;
      set;
    }

    /// <summary>
    /// Set this to true if the texture contains luminance data.
    /// RGB will contain float3(red, red, red).
    /// alpha channel is unchanged.
    /// </summary>
    [Description("Whether the texture is a luminance texture or not.")]
    [DataMember]
    public bool IsLuminance
    {
      get;
      set;
    }
    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    public TerrainBaseTexture2DNode()
      : base("TerrainBaseTexture2D")
    {
      // Runs the same two steps in the same order as deserialization, so a new node ends with its
      // defaults, all six connectors and m_bInitialized set to true.
      InitializeValueTypes(new StreamingContext());
      InitializeReferenceTypes(new StreamingContext());
    }

    /// <summary>
    /// Init value types members used by serializer (before deserialization).
    /// </summary>
    /// <param name="context">Streaming Context</param>
    [OnDeserializing]
    private void InitializeValueTypes(StreamingContext context)
    {
      // Runs before member data is read during deserialization, so any member missing from the
      // stored data keeps these defaults.
      m_TextureGUID = String.Empty;
      TextureCompression = TextureCompression.Default;
      TextureFilterOverride = TextureFilterOverride.Default;
      TextureAddressMode = TextureAddressMode.Wrap;
      IgnoreTexelDensity = false;
      IsLuminance = false;
      GroupName = "";
    }

    /// <summary>
    /// Init reference types members used by serializer (after deserialization).
    /// </summary>
    /// <param name="context">Streaming Context</param>
    [OnDeserialized]
    private void InitializeReferenceTypes(StreamingContext context)
    {
      //-------------------------------------------------
      // Serialized data members: m_OutputConnector
      //-------------------------------------------------      
      if (m_OutputRGB == null)
      {
        // Each connector is created and added only when it is null, so connectors restored by
        // deserialization are kept and are not added a second time.
        m_OutputRGB = new NodeGraph.NodeConnector("RGB",
          NodeGraph.ConnectorType.Output);
        m_OutputRGB.Tag = null;
        AddConnector(m_OutputRGB);
      }

      if (m_OutputR == null)
      {
        m_OutputR = new NodeGraph.NodeConnector("R",
          NodeGraph.ConnectorType.Output);
        m_OutputR.Tag = null;
        AddConnector(m_OutputR);
      }

      if (m_OutputG == null)
      {
        m_OutputG = new NodeGraph.NodeConnector("G",
          NodeGraph.ConnectorType.Output);
        m_OutputG.Tag = null;
        AddConnector(m_OutputG);
      }

      if (m_OutputB == null)
      {
        m_OutputB = new NodeGraph.NodeConnector("B",
          NodeGraph.ConnectorType.Output);
        m_OutputB.Tag = null;
        AddConnector(m_OutputB);
      }

      if (m_OutputA == null)
      {
        m_OutputA = new NodeGraph.NodeConnector("A",
          NodeGraph.ConnectorType.Output);
        m_OutputA.Tag = null;
        AddConnector(m_OutputA);
      }

      if(m_Tiling == null)
      {
        m_Tiling = new NodeGraph.NodeConnector("Tiling",
        NodeGraph.ConnectorType.Input);
        m_Tiling.Tag = null;
        AddConnector(m_Tiling);
      }

      // Set after the connectors so both a new node and a deserialized node end up with the same
      // OriginalName.
      OriginalName = "TerrainBaseTexture2D";
       
      // Mark as Initialized
      m_bInitialized = true;
    }

    /// <summary>
    /// Refresh name, to be displayed on Node
    /// </summary>
    protected override void RefreshName()
    {
      // For example, Parameter true with ParameterName "Grass" gives "Grass". Otherwise
      // DisplayName is used, or "TerrainBaseTexture2D" when DisplayName is blank. With
      // ImageFileName "textures/rock.png" the name becomes "Grass - rock".
      string elementName = (Parameter && !String.IsNullOrEmpty(ParameterName)) ? ParameterName :
        (String.IsNullOrWhiteSpace(DisplayName) ? "TerrainBaseTexture2D" : DisplayName);

      if (String.IsNullOrEmpty(ImageFileName))
      {
        Name = elementName;
      }
      else
      {
        Name = elementName +
          " - " + BelraLor.Path.GetFileNameWithoutExtension(ImageFileName);
      }
    }

    /// <summary>
    /// Update the shader code.
    /// </summary>
    /// <param name="material">The current material that the shader is being built for..</param>
    /// <param name="effect">The current effect that the shader is being built for.</param>
    /// <param name="shader">The current shader.</param>
    /// <param name="func">Main shader function</param>
    /// <returns>True if success, false if failed</returns>
    public override bool UpdateMaterialFragmentNode(
      Material material, Effect effect, Shader shader, ShaderFunction func)
    {
      // Clear errors from previous update
      m_Errors.Clear();

      // If the base update fails, the outputs are not cleared and no code is emitted.
      if (!base.UpdateMaterialFragmentNode(material, effect, shader, func))
      {
        return false;
      }

      //---------------------------------
      // Clear previous outputs.
      //---------------------------------
      m_OutputRGB.Tag = null;
      // The tags are cleared before any check, so every early return below leaves downstream nodes
      // seeing null outputs.
      m_OutputR.Tag = null;
      m_OutputG.Tag = null;
      m_OutputB.Tag = null;
      m_OutputA.Tag = null;

      // Get texture resource
      TextureResource textureResource = null;
      if (m_TextureGUID != String.Empty)
      {
        textureResource = ResourceManager.Instance.ResourceBank.GetResource(
          new Guid(m_TextureGUID)) as TextureResource;
      }
      // When the GUID is empty, the message shows an empty id between the angle brackets.
      if (textureResource == null)
      {
        m_Errors.Add(new MaterialFragmentNodeError(this,
          "Failed to get resource with id <" + m_TextureGUID.ToString() + "> from ResourceBank!"));
        return false;
      }

	  //-------------------------------------------------
      // Tiling
      //-------------------------------------------------
      ShaderVariable tiling = null;
      // Only the first connection is used; the variable comes from the upstream connector's Tag,
      // which that node's own update has set.
      if (m_Tiling.Connected)
      {
        tiling = m_Tiling.Connections.ElementAt(0).From.Tag as ShaderVariable;
        if (tiling == null)
        {
          m_Errors.Add(new MaterialFragmentNodeError(this,
            "Error getting ShaderVariable for Tiling-input"));
          return false;
        }
        else if (tiling.Type != Types.Float &&
          tiling.Type != Types.Float2)
        {
          m_Errors.Add(new MaterialFragmentNodeError(this,
            "Tiling-input needs to be a Float or a Vector 2 value"));
          return false;
        }
      }

      //-------------------------------------------------
      // Generate code that samples the 2D texture
      //-------------------------------------------------
      if (m_OutputRGB.Connected || m_OutputR.Connected ||
        m_OutputG.Connected || m_OutputB.Connected || m_OutputA.Connected)
      {
        //-------------------------------------------------
        // Texture Sampler
        //-------------------------------------------------
        ShaderVariable samplerStateVar;
        // The sampler name depends only on the filter and address mode, so nodes with equal
        // settings produce the same global name.
        string samplerName = Texture2DNode.GetSamplerStateParameterName(TextureFilterOverride,
          TextureAddressMode);
        shader.AddGlobalVariable(Types.SamplerState, samplerName, out samplerStateVar);

        MaterialSamplerStateParameter samplerParam = new MaterialSamplerStateParameter(
          samplerName, GroupName, TextureFilterOverride, TextureAddressMode);
        effect.AddParameter(ref samplerParam);

        //-------------------------------------------------
        // Texture
        //-------------------------------------------------
        string textureName = "TerrainBaseTexture2DParameter_";
        // For example, with Parameter false, GUID "g" and sampler name "S", the name becomes
        // "TerrainBaseTexture2DParameter_g_S". A sampler name that already starts with "_" gets no
        // extra underscore.
        if(Parameter)
        {
          textureName += ParameterName; 
        }
        else
        {
          textureName += m_TextureGUID;
        }

        if (!samplerName.StartsWith("_"))
        {
          textureName += "_";
        }
        textureName += samplerName;

        ShaderVariable textureVar;
        shader.AddGlobalVariable(Types.Sampler2D, textureName, out textureVar);

        // When the node is not exposed as a parameter, an empty parameter name is passed while the
        // generated variable name is still used.
        MaterialTexture2DParameter textureParam = new MaterialTexture2DParameter(
          Parameter ? ParameterName : "",
          textureVar.VariableName, GroupName, m_TextureGUID, IgnoreTexelDensity);
        effect.AddParameter(ref textureParam);

        //------------------
        // Sample texture
        //------------------
        ShaderVariable rgb = null;
        ShaderVariable r = null;
        ShaderVariable g = null;
        ShaderVariable b = null;
        ShaderVariable a = null;

        // Comment block
        func.AddCommentLine("TerrainBaseTexture2DNode");

        // Local position used as texture coordinates
        ShaderVariable floatTexCoordsIn = effect.AddPixelLocalPosition();

        // Only XYZ of the local position is kept, with the fourth component dropped.
        floatTexCoordsIn = shader.MainFunction.Mask(floatTexCoordsIn, 
          Components.X, Components.Y, Components.Z, Components.None);

        // Input texture coordinates
        ShaderVariable texCoordsIn = func.AddInputParameter(floatTexCoordsIn);

        // X and Z of the position form the UV pair, and Y is discarded.
        ShaderVariable temp = func.Mask(texCoordsIn,
          Components.X, Components.Z, Components.None, Components.None);

        // The second coordinate is negated, so (2, 3) becomes (2, -3); a Float2 tiling of (0.5,
        // 0.5) then gives (1, -1.5), and a Float tiling scales both coordinates alike.
        temp = func.Multiply(temp, func.CreateFloat2(1, -1));

        if(tiling != null)
        {
          temp = func.Multiply(temp, tiling);
        }

        // The function uses a different sampling function for the vertex shader because
        // pixel shader uses partial derivatives to determine mip levels, and they are 
        // not available in the vertex shader
        ShaderVariable sampleResult;
        // In the vertex shader the texture is sampled at explicit mip level 0.
        if (shader == effect.VertexShader)
        {
          sampleResult = func.Sample2DTextureLOD(textureVar.VariableName, samplerStateVar, temp, func.CreateFloat(0.0f));
        }
        else
        {
          sampleResult = func.Sample2DTexture(textureVar.VariableName, samplerStateVar, temp);
        }

        // The sample is stored once in a declared variable, so each output masks that variable
        // instead of repeating the sampling expression.
        ShaderVariable saveSample = func.DeclareVariable(sampleResult.Type);
        ShaderVariable assignSaveSample = new ShaderVariable(saveSample.Type, saveSample.Code);
        func.AddCodeLine(func.Equalize(assignSaveSample, sampleResult).Code);

        // The conversion runs on the stored sample before any masking, so every output sees the
        // converted values.
        if (TextureCompression == TextureCompression.NormalMap)
        {
          Texture2DNode.ConvertNormalMap(saveSample, func);
        }

        func.AddCommentLine("[" + saveSample.VariableName + "] Get needed components");

        if (m_OutputRGB.Connected)
        {
          ShaderVariable preResults;

          // The XXX broadcast is applied only when IsLuminance is set and the material is GLSL; in
          // all other cases RGB takes XYZ.
          if (IsLuminance && material.IsGLSL)
          {
            preResults = func.Mask(saveSample,
              Components.X, Components.X, Components.X, Components.None);
          }
          else
          {
            preResults = func.Mask(saveSample,
              Components.X, Components.Y, Components.Z, Components.None);
          }

          rgb = func.DeclareVariable(preResults.Type);
          ShaderVariable assignPreResults = new ShaderVariable(rgb.Type, rgb.Code);
          func.AddCodeLine(func.Equalize(assignPreResults, preResults).Code);
        }

        if (m_OutputR.Connected)
        {
          // R, G, B and A map to the X, Y, Z and W components of the stored sample, and each is
          // declared only if its connector is connected.
          ShaderVariable preResults = func.Mask(saveSample, 
            Components.X, Components.None, Components.None, Components.None);
          r = func.DeclareVariable(preResults.Type);
          ShaderVariable assignPreResults = new ShaderVariable(r.Type, r.Code);
          func.AddCodeLine(func.Equalize(assignPreResults, preResults).Code);
        }

        if (m_OutputG.Connected)
        {
          ShaderVariable preResults = func.Mask(saveSample, 
            Components.Y, Components.None, Components.None, Components.None);
          g = func.DeclareVariable(preResults.Type);
          ShaderVariable assignPreResults = new ShaderVariable(g.Type, g.Code);
          func.AddCodeLine(func.Equalize(assignPreResults, preResults).Code);
        }

        if (m_OutputB.Connected)
        {
          ShaderVariable preResults = func.Mask(saveSample, 
            Components.Z, Components.None, Components.None, Components.None);
          b = func.DeclareVariable(preResults.Type);
          ShaderVariable assignPreResults = new ShaderVariable(b.Type, b.Code);
          func.AddCodeLine(func.Equalize(assignPreResults, preResults).Code);
        }

        if (m_OutputA.Connected)
        {
          ShaderVariable preResults = func.Mask(saveSample,
            Components.W, Components.None, Components.None, Components.None);
          a = func.DeclareVariable(preResults.Type);
          ShaderVariable assignPreResults = new ShaderVariable(a.Type, a.Code);
          func.AddCodeLine(func.Equalize(assignPreResults, preResults).Code);
        }

        // Comment block
        func.AddCommentLine("~TerrainBaseTexture2DNode");

        //------------------
        // Set outputs
        //------------------
        m_OutputRGB.Tag = rgb;
        // Unconnected outputs are left with null tags, because their variables were never created.
        m_OutputR.Tag = r;
        m_OutputG.Tag = g;
        m_OutputB.Tag = b;
        m_OutputA.Tag = a;
      }

      // Returns true even when no output is connected; the resource and tiling checks still run,
      // but no globals, parameters or code are added.
      return true;
    }
  }
  #endregion
}
