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

namespace MaterialGenerator
{
  #region WorldExtentsNode
  //---------------------------------------------------------------
  // WorldExtentsNode
  //---------------------------------------------------------------
  /// <summary>
  /// Node that outputs world extents from level.
  /// </summary>
  [DataContract]
  public class WorldExtentsNode : MaterialFragmentParameterNode
  {
    #region Private data members
    //-------------------------------------------------
    // Private data members
    //-------------------------------------------------        
    //-------------------------------------------------
    // Serialized data members
    //-------------------------------------------------      
    [DataMember]
    private NodeGraph.NodeConnector m_OutputExtentsConnector;
    [DataMember]
    private NodeGraph.NodeConnector m_OutputWidthConnector;
    [DataMember]
    private NodeGraph.NodeConnector m_OutputHeightConnector;
    [DataMember]
    private NodeGraph.NodeConnector m_OutputDepthConnector;
    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    public WorldExtentsNode() : base("World Extents")
    {
      // Called directly here because OnDeserializing only runs when loading, so fresh nodes need
      // the same ParameterName and GroupName defaults.
      Initialize(new StreamingContext());

      // Create nodes
      m_OutputExtentsConnector = new NodeGraph.NodeConnector("Extents",
        NodeGraph.ConnectorType.Output);
      m_OutputWidthConnector = new NodeGraph.NodeConnector("Width",
        NodeGraph.ConnectorType.Output);
      m_OutputHeightConnector = new NodeGraph.NodeConnector("Height",
        NodeGraph.ConnectorType.Output);
      m_OutputDepthConnector = new NodeGraph.NodeConnector("Depth",
        NodeGraph.ConnectorType.Output);

      // Add connectors
      AddConnector(m_OutputExtentsConnector);
      AddConnector(m_OutputWidthConnector);
      AddConnector(m_OutputHeightConnector);
      AddConnector(m_OutputDepthConnector);
    }

    /// <summary>
    /// Init members used by serializer (before deserialization).
    /// </summary>
    /// <param name="context">Streaming Context</param>
    [OnDeserializing]
    private void Initialize(StreamingContext context)
    {
      // A fixed parameter name means every World Extents node in a material binds to the same
      // global float3.
      ParameterName = "_WorldExtents";
      GroupName = "";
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

      // The base update runs first; if it fails, the outputs keep their previous tags and the
      // method stops.
      if(!base.UpdateMaterialFragmentNode(material, effect, shader, func))
      {
        return false;
      }
    
      // Clear output
      m_OutputExtentsConnector.Tag = null;
      m_OutputWidthConnector.Tag = null;
      m_OutputHeightConnector.Tag = null;
      m_OutputDepthConnector.Tag = null;

      // Add global variable
      ShaderVariable extents = null;
      shader.AddGlobalVariable(Types.Float3, ParameterName, out extents);

      // The parameter defaults to (1, 1, 1) so the extents are never zero before the level
      // supplies real values.
      MaterialVector3Parameter worldExtentsParam = new MaterialVector3Parameter(
        ParameterName, extents.VariableName, GroupName, 1, 1, 1, false);
      effect.AddParameter(ref worldExtentsParam);

      // Create swizzled outputs
      if(m_OutputExtentsConnector.Connected)
      {
        // Only connected outputs get a masked variable; Width, Height and Depth take the X, Y and
        // Z components of the same global.
        m_OutputExtentsConnector.Tag = func.Mask(extents, Components.X, Components.Y, Components.Z, Components.None);
      }

      if (m_OutputWidthConnector.Connected)
      {
        m_OutputWidthConnector.Tag = func.Mask(extents, Components.X, Components.None, Components.None, Components.None);
      }

      if (m_OutputHeightConnector.Connected)
      {
        m_OutputHeightConnector.Tag = func.Mask(extents, Components.Y, Components.None, Components.None, Components.None);
      }

      if (m_OutputDepthConnector.Connected)
      {
        m_OutputDepthConnector.Tag = func.Mask(extents, Components.Z, Components.None, Components.None, Components.None);
      }

      return true;
    }
  }
  #endregion
}
