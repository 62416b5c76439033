using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using DortaLor;
using AlnoTix;

namespace EoCPlugin
{
  public partial class PhysicsResourcesData : IDisposable
  {
    #region Constructor

    public PhysicsResourcesData(MCharacter characterTemplate)
    {
      //Set character template Reference
      this.m_CharacterTemplate = characterTemplate;
      MStringList physicsResIDs = m_CharacterTemplate.PickingPhysicsResourcesIDs;

      // The template list is read by position: index 0 is lying, 1 is sitting and 2 is dead. It
      // must hold at least three entries, and Apply writes them back in this same order.
      this.m_PickingPhysicsObjectLying = physicsResIDs[0];
      this.m_PickingPhysicsObjectSitting = physicsResIDs[1];
      this.m_PickingPhysicsObjectDead = physicsResIDs[2];
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Set a property to a new value and start a command to be able to undo this change
    /// </summary>
    /// <param name="propertyName">the name of the property</param>
    /// <param name="value">the new value</param>
    public void SetProperty(string propertyName, object value)
    {
      PropertyInfo theInfo = this.GetType().GetProperty(propertyName);
      if (theInfo == null)
      {
        // An unknown property name is ignored without starting a command.
        return;
      }
      object oldValue = theInfo.GetValue(this, null);
      // A null value throws here. An equal value returns early, so no empty undo command is
      // recorded.
      if (value.Equals(oldValue))
      {
        return;
      }
      //Start command for undo command
      CommandService theCmdService = ToolFramework.Instance.ServiceManagerInstance.GetService<CommandService>();
      theCmdService.StartCommand(new PropertyCommand(propertyName));

      //Set the property via an operation
      PropertyOperation changePlayerTypeOp = new PropertyOperation(this, propertyName, value, oldValue);
      // The operation is added between StartCommand and StopCommand so that it belongs to this
      // named command.
      theCmdService.AddOperationToCurrentCommand(changePlayerTypeOp);
      //Stop command again
      theCmdService.StopCommand();
    }

    /// <summary>
    /// Apply the changes to the parent character template
    /// </summary>
    public void Apply()
    {
      MStringList physicsResIDs = new MStringList();
      physicsResIDs.Add(this.m_PickingPhysicsObjectLying);
      physicsResIDs.Add(this.m_PickingPhysicsObjectSitting);
      physicsResIDs.Add(this.m_PickingPhysicsObjectDead);
      // A new three-entry list replaces the template's list as a whole, in the lying, sitting,
      // dead order that the constructor reads.
      m_CharacterTemplate.PickingPhysicsResourcesIDs = physicsResIDs;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Picking physics resource ID when the character is lying down
    /// </summary>
    [TypeConverter(typeof(PhysicsResourceTypeConverter)),
    Editor(typeof(MGameObjectPropertyEditor), typeof(UITypeEditor)),
    DefaultValue(""),
    Category("Picking physics objects"),
    Description("Picking physics resource ID when the character is lying down.\nResources can be managed in the Resource Manager."),
    DisplayName("Picking Physics Resource ID: Lying")]
    public string PickingPhysicsObjectLying
    {
      get
      {
        return m_PickingPhysicsObjectLying;
      }
      set
      {
        m_PickingPhysicsObjectLying = value;
      }
    }

    /// <summary>
    /// Picking physics resource ID when the character is sitting down
    /// </summary>
    [TypeConverter(typeof(PhysicsResourceTypeConverter)),
    Editor(typeof(MGameObjectPropertyEditor), typeof(UITypeEditor)),
    DefaultValue(""),
    Category("Picking physics objects"),
    Description("Picking physics resource ID when the character is sitting down.\nResources can be managed in the Resource Manager."),
    DisplayName("Picking Physics Resource ID: Sitting")]
    public string PickingPhysicsObjectSitting
    {
      get
      {
        return m_PickingPhysicsObjectSitting;
      }
      set
      {
        m_PickingPhysicsObjectSitting = value;
      }
    }

    /// <summary>
    /// Picking physics resource ID when the character is dead
    /// </summary>
    [TypeConverter(typeof(PhysicsResourceTypeConverter)),
    Editor(typeof(MGameObjectPropertyEditor), typeof(UITypeEditor)),
    DefaultValue(""),
    Category("Picking physics objects"),
    Description("Picking physics resource ID when the character is dead.\nResources can be managed in the Resource Manager."),
    DisplayName("Picking Physics Resource ID: Dead")]
    public string PickingPhysicsObjectDead
    {
      get
      {
        return m_PickingPhysicsObjectDead;
      }
      set
      {
        m_PickingPhysicsObjectDead = value;
      }
    }

    #endregion

    #region Variables
    //Physics
    private string m_PickingPhysicsObjectLying;
    private string m_PickingPhysicsObjectSitting;
    private string m_PickingPhysicsObjectDead;

    #endregion

    #region IDisposable Members

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    #endregion
  }
}
