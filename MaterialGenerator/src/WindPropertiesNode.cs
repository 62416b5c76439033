using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using GeomDrawing = System.Drawing;
using AlnoTix;
using DortaLor;
using BelraLor;
using BelraLor.UI;
using MaterialGenerator;

namespace MaterialGenerator
{
  #region WindPropertiesNode
  //---------------------------------------------------------------
  // WindPropertiesNode
  //---------------------------------------------------------------
  /// <summary>
  /// Node that outputs wind direction and speed
  /// </summary>
  [DataContract]
  public class WindPropertiesNode : MaterialFragmentNode
  {
    #region Private data members
    //-------------------------------------------------
    // Private data members
    //-------------------------------------------------        
    //-------------------------------------------------
    // Serialized data members
    //-------------------------------------------------      
    [DataMember]
    private NodeGraph.NodeConnector m_DirectionOutputConnector;
    [DataMember]
    private NodeGraph.NodeConnector m_SpeedOutputConnector;
    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    public WindPropertiesNode()
      : base("Wind Properties")
    {
      // Connectors are created in the constructor only, so these two fields must stay serialized
      // to survive a load.
      m_DirectionOutputConnector = new NodeGraph.NodeConnector("Direction",
        NodeGraph.ConnectorType.Output);
      AddConnector(m_DirectionOutputConnector);

      m_SpeedOutputConnector = new NodeGraph.NodeConnector("Speed",
        NodeGraph.ConnectorType.Output);
      AddConnector(m_SpeedOutputConnector);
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

      // Check if output can be set
      ShaderVariable directionVar = null;
      ShaderVariable speedVar = null;
      // The wind variables are requested from the effect for the stage being built, so the same
      // node yields vertex inputs in a vertex shader and pixel inputs in a pixel shader.
      if (shader == effect.VertexShader)
      {
        directionVar = effect.AddVertexWindDirection();
        speedVar = effect.AddVertexWindSpeed();
      }
      else if (shader == effect.PixelShader)
      {
        directionVar = effect.AddPixelWindDirection();
        speedVar = effect.AddPixelWindSpeed();
      }
      else
      {
        // Any other stage is rejected before the connector tags are touched, so they keep whatever
        // they held from the previous update.
        m_Errors.Add(new MaterialFragmentNodeError(this, "Can only use WindProperties node in Vertex or Pixel shader."));
        return false;
      }

      // Downstream nodes read the shader variable from the tag; both tags are set whether or not
      // anything is connected.
      m_DirectionOutputConnector.Tag = directionVar;
      m_SpeedOutputConnector.Tag = speedVar;

      return true;
    }
  }
  #endregion
}
