/*
 * Exposes translate settings to a property grid. No property stores its own value: each reads and
 * writes shared state on ToolFramework.Instance, so every instance shows the same values. A change
 * made here is seen by any code reading the current control scheme, and the values follow
 * whichever scheme is current when the grid reads them.
 */
namespace AlnoTix
{
  public class TranslateOptions
  {
    /// <summary>
    /// These attributes make the property grid show the boolean as a checkbox.
    /// </summary>
    [VisualHint.SmartPropertyGrid.PropertyLook(typeof(VisualHint.SmartPropertyGrid.PropertyCheckboxLook))]
    [VisualHint.SmartPropertyGrid.PropertyFeel("checkbox")]
    [System.ComponentModel.Description("Enable/disable floor snap.")]
    public bool SnapToFloor
    {
      get
      {
        return ToolFramework.Instance.CurrentControlScheme.SnapToFloor;
      }
      set
      { 
        ToolFramework.Instance.CurrentControlScheme.SnapToFloor = value;
      }
    }
    
    /// <summary>
    /// Read from ToolFramework itself rather than from the current control scheme like the other
    /// properties.
    /// </summary>
    [System.ComponentModel.Description("The coordinate system to translate in.")]
    public AlnoTix.CoordinateSystem CoordinateSystemProperty
    {
      get
      {
        return ToolFramework.Instance.CoordinateSystemProperty;
      }
      set
      {
        ToolFramework.Instance.CoordinateSystemProperty = value;
      }
    }
    
    [VisualHint.SmartPropertyGrid.PropertyLook(typeof(VisualHint.SmartPropertyGrid.PropertyCheckboxLook))]
    [VisualHint.SmartPropertyGrid.PropertyFeel("checkbox")]
    [System.ComponentModel.Description("Enable/disable snapping to grid.")]
    public bool SnapToGrid
    {
      get
      {
        return ToolFramework.Instance.CurrentControlScheme.SnapToGrid;
      }
      set
      { 
        ToolFramework.Instance.CurrentControlScheme.SnapToGrid = value;
      }
    }
        
    [VisualHint.SmartPropertyGrid.PropertyLook(typeof(VisualHint.SmartPropertyGrid.PropertyCheckboxLook))]
    [System.ComponentModel.Description("Enable/disable hex grid.")]
    [VisualHint.SmartPropertyGrid.PropertyFeel("checkbox")]
    public bool UseHexGrid
    {
      get
      {
        return ToolFramework.Instance.CurrentControlScheme.UseHexGrid;
      }
      set
      { 
        ToolFramework.Instance.CurrentControlScheme.UseHexGrid = value;
      }
    }
        
    /// <summary>
    /// No range check is made here, so zero or negative sizes are passed straight to the control
    /// scheme.
    /// </summary>
    [System.ComponentModel.Description("The size of a grid cell in meters")]
    public float GridSize
    {
      get
      {
        return ToolFramework.Instance.CurrentControlScheme.GridSize;
      }
      set
      {
        ToolFramework.Instance.CurrentControlScheme.GridSize = value;
      }
    }
  }
}
