using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using GeomDrawing = System.Drawing;
using AlnoTix;
using DortaLor;
using BelraLor;
using BelraLor.UI;
using System.Drawing.Design;

namespace MaterialGenerator
{
  #region TerrainLayerAlphaNode
  //-------------------------------------------------
  // TerrainLayerAlphaNode
  //-------------------------------------------------
  /// <summary>
  /// Node that samples the terrain layer alpha texture
  /// </summary>
  [DataContract]
  public class TerrainLayerAlphaNode : MaterialFragmentNode
  {
    #region Private data members
    //-------------------------------------------------
    // Private data members
    //-------------------------------------------------        

    //-------------------------------------------------
    // Serialized data members
    //-------------------------------------------------      
    [DataMember]
    private NodeGraph.NodeConnector m_OutputConnector;
    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    public TerrainLayerAlphaNode()
      : base("Terrain Layer Alpha")
    {
      // Create nodes
      m_OutputConnector = new NodeGraph.NodeConnector("",
        NodeGraph.ConnectorType.Output);

      // Add connectors
      AddConnector(m_OutputConnector);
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

      //---------------------------------
      // Clear previous outputs.
      //---------------------------------
      m_OutputConnector.Tag = null;

      //-------------------------------------------------
      // Generate code that samples the 2D texture
      //-------------------------------------------------
      // First texture coordinate set
      ShaderVariable floatTexCoordsIn = effect.AddPixelTexCoords(0);

      // Input texture coordinates
      ShaderVariable texCoordsIn = func.AddInputParameter(floatTexCoordsIn);

      //-------------------------------------------------
      // Texture Sampler
      //-------------------------------------------------
      ShaderVariable samplerStateVar;
      // Trilinear filtering with clamp keeps the mask from wrapping at the terrain edges.
      string samplerName = Texture2DNode.GetSamplerStateParameterName(TextureFilterOverride.Trilinear,
        TextureAddressMode.Clamp);
      shader.AddGlobalVariable(Types.SamplerState, samplerName, out samplerStateVar);

      //-------------------------------------------------
      // Texture
      //-------------------------------------------------
      ShaderVariable textureVar;
      // The fixed global name means every Terrain Layer Alpha node in a shader reads the same
      // texture.
      shader.AddGlobalVariable(Types.Sampler2D, "_terrainLayerAlpha", out textureVar);

      ShaderVariable temp = func.Mask(texCoordsIn, Components.X,
            Components.None, Components.None, Components.None);
      ShaderVariable temp2 = func.Mask(texCoordsIn, Components.Y,
            Components.None, Components.None, Components.None);

      // Set new (X, 1-Y)
      texCoordsIn = func.CreateVec2FromScalarAndScalar(temp, func.Subtract(func.CreateFloat(1), temp2));

      // The function uses a different sampling function for the vertex shader because
      // pixel shader uses partial derivatives to determine mip levels, and they are 
      // not available in the vertex shader
      ShaderVariable sampleResult;
      // The vertex shader has no partial derivatives, so it samples at explicit mip level 0.
      if (shader == effect.VertexShader)
      {
        sampleResult = func.Sample2DTextureLOD(textureVar.VariableName, samplerStateVar, texCoordsIn, func.CreateFloat(0.0f));
      }
      else
      {
        sampleResult = func.Sample2DTexture(textureVar.VariableName, samplerStateVar, texCoordsIn);
      }

      // Move the red channel into alpha
      sampleResult = func.Mask(sampleResult, Components.None, Components.None, Components.None, Components.X);

      // The result is stored in a local so the output connects to one named variable rather than a
      // repeated sampling expression.
      ShaderVariable saveSample = func.DeclareVariable(sampleResult.Type);
      ShaderVariable assignSaveSample = new ShaderVariable(saveSample.Type, saveSample.Code);
      func.AddCodeLine(func.Equalize(assignSaveSample, sampleResult).Code);

      //------------------
      // Set outputs
      //------------------
      m_OutputConnector.Tag = saveSample;

      return true;
    }
  }
  #endregion
}
