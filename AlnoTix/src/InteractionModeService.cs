using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;

/// <summary>
/// P/Invoke helpers that give the service an unmanaged 256-byte buffer, which the Win32 keyboard
/// state call fills in place.
/// </summary>
static partial class Module1
{
    /// <summary>
    /// GetKeyboardState writes one byte per virtual key into a 256-byte buffer, and a nonzero
    /// return means the call succeeded.
    /// </summary>
    [DllImport ("user32.dll")]
    public extern static Int32 GetKeyboardState (IntPtr keyboardStates);

    [DllImport ("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public extern static IntPtr memset (IntPtr data, Int32 val, UInt32 size);

    /// <summary>
    /// Memory from here stays unmanaged until it is handed to delete, so the garbage collector
    /// never frees it.
    /// </summary>
    public static IntPtr @new (UInt32 size)
    {
        return Marshal.AllocHGlobal((int)size);
    }

    public static void delete (IntPtr data)
    {
        Marshal.FreeHGlobal(data);
    }
}

namespace AlnoTix
{
  /// <summary>
  /// Owns the list of registered interaction modes, keeps track of the active, previous, default
  /// and game modes, and sends editor input to the active mode only.
  /// </summary>
  public class InteractionModeService: IService, IUpdateable, System.IDisposable
  {
    private IInteractionMode m_interactionMode;
    private IInteractionMode m_previousInteractionMode;
    private IInteractionMode m_gameInteractionMode;
    private IInteractionMode m_defaultInteractionMode;
    private List<IInteractionMode> m_interactionModes;

    private InteractionModeOptionsPanel m_InteractionModePanel;
    
    /// <summary>
    /// The unmanaged 256-byte key state buffer, allocated in the constructor and freed only by
    /// Dispose(true).
    /// </summary>
    unsafe private byte* m_Keys;
    
    public unsafe InteractionModeService()
    {
      m_interactionMode = null;
      m_previousInteractionMode = null;
      m_gameInteractionMode = null;
      m_defaultInteractionMode = null;
      m_InteractionModePanel = null;
      // The size is 256 because GetKeyboardState always writes 256 bytes, one per virtual key
      // code.
      m_Keys = ((byte *) (Module1.@new(256u)));
      // Zeroing the buffer means ProcessKeys never sees uninitialised bytes, even before the first
      // successful read.
      Module1.memset(((IntPtr)(m_Keys)), 0, 256u);
    }

    /// <summary>
    /// Setting the pointer to null after freeing it makes a second call do nothing, so Dispose can
    /// run more than once.
    /// </summary>
    private unsafe void ReleaseKeys()
    {        
      if (m_Keys != null)
      {
        Module1.delete(((IntPtr)(m_Keys)));
        m_Keys = null;
      }
    }

    public virtual string Name
    {
      get
      {
        return "InteractionModeService";
      }
    }
    
    public IInteractionMode CurrentInteractionMode
    {
      get
      {
        return m_interactionMode;
      }
    }
    
    public IInteractionMode PreviousInteractionMode
    {
      get
      {
        return m_previousInteractionMode;
      }
    }
    
    public virtual bool Initialize()
    {
      m_interactionModes = new List <IInteractionMode>();
      return true;
    }
    
    /// <summary>
    /// Start must run after Initialize, because the option panel built here reads
    /// m_interactionModes.
    /// </summary>
    public virtual bool Start()
    {
      // Create the settings button.
      CreateOptionPanelButton();
      return true;
    }
    
    public virtual bool Stop()
    {
      return true;
    }

    public virtual void AddMenuItem()
    {
    }

    public virtual void OnGameStarted(object sender, System.EventArgs e)
    {
    }
    
    public virtual void OnGameExits(object sender, System.EventArgs e)
    {
    }
    
    public virtual void OnGamePaused(object sender, System.EventArgs e)
    {
    }
    
    public virtual void OnGameUnpaused(object sender, System.EventArgs e)
    {
    }

    public virtual void OnClientGamePaused(object sender, System.EventArgs e) { }
    public virtual void OnClientGameUnpaused(object sender, System.EventArgs e) { }
    public virtual void OnLevelStarted(object sender, System.EventArgs e) { }
    public virtual void OnLevelTemplateLoaded(object sender, System.EventArgs e) { }
    public virtual void DragEnter(object sender, System.Windows.Forms.DragEventArgs eventArgs)
    {
      if (m_interactionMode != null && (m_interactionMode.Sender == null || m_interactionMode.Sender.GetType() == sender.GetType()))
      {
        m_interactionMode.DragEnter(sender, eventArgs);
      }
    }

    public virtual void DragLeave(object sender, System.EventArgs eventArgs)
    {
      if (m_interactionMode != null && (m_interactionMode.Sender == null || m_interactionMode.Sender.GetType() == sender.GetType()))
      {
        m_interactionMode.DragLeave(sender, eventArgs);
      }
    }
    
    /// <summary>
    /// Loading or unloading a level always resets to the default mode, and this does nothing if
    /// that mode is already active.
    /// </summary>
    public virtual void OnLevelLoaded(object sender, System.EventArgs e)
    {
      ActivateDefaultInteractionMode();
    }
    
    public virtual void OnLevelUnloaded(object sender, System.EventArgs e)
    {
      ActivateDefaultInteractionMode();
    }
    
    public virtual void OnModuleLoaded(object sender, System.EventArgs e)
    {
    }
    
    public virtual void OnModuleUnloaded(object sender, System.EventArgs e)
    {
    }
    
    public virtual void SaveLayout(object sender, System.EventArgs e)
    {
    }
    
    public virtual void LoadLayout(object sender, System.EventArgs e)
    {
    }
    
    public virtual void EnableUI()
    {
    }
    
    public virtual void DisableUI()
    {
    }
    
    unsafe public virtual void Update(double currentTime, float deltaTime)
    {
      // The gizmo controller updates before the mode, so the mode sees the gizmo state for this
      // frame.
      GizmoController.Instance.Update();

      // Update the current interaction mode.
      if (m_interactionMode != null)
      {
        m_interactionMode.Update(currentTime, deltaTime);
      }

      // Check the keyboard state.
      Int32 stateRead = Module1.GetKeyboardState(((IntPtr)(m_Keys)));

      // Iterate over all forms of the application.
      System.Windows.Forms.FormCollection openForms = Application.OpenForms;
      System.Collections.IEnumerator enumerator = openForms.GetEnumerator();
      // Keys go to the first open form that contains focus only, so keyboard input is ignored
      // while no application form has focus.
      while (enumerator.MoveNext())
      {
        Form form = (Form)enumerator.Current;
        if ((form != null) && (form.ContainsFocus))
        {
          // stateRead is the success result of GetKeyboardState, not a key test. A failed read
          // skips ProcessKeys for this frame.
          if (stateRead != 0)
          {
            ProcessKeys(form, m_Keys, deltaTime);
          }

          break;
        }
      }
    }

    public void Register(ICollection<IInteractionMode> interactionModes, string toolbarName, IToolStrip strip)
    { 
      IEnumerator <IInteractionMode> enumer = interactionModes.GetEnumerator();
      IInteractionMode interactionMode = null;
      while (enumer.MoveNext())
      {
        interactionMode = enumer.Current;
        Register(interactionMode, toolbarName, strip);
      }
    }

    /// <summary>
    /// Registering a mode twice does nothing, so the toolbar never gets a duplicate button for the
    /// same instance.
    /// </summary>
    public void Register (IInteractionMode interactionMode, string toolbarName, IToolStrip stip)
    {
      if (!m_interactionModes.Contains (interactionMode)) 
      {
        m_interactionModes.Add (interactionMode);
        interactionMode.Button.Refresh ();
        stip.AddItem (interactionMode.Button, toolbarName);

        // Update the interaction mode panel.
        if (m_InteractionModePanel != null)
        {
          m_InteractionModePanel.SetInteractionModes(m_interactionModes);
        }
      }
    }

    /// <summary>
    /// Registers a mode that has no toolbar button, such as one a panel activates itself.
    /// </summary>
    public void Register (IInteractionMode interactionMode)
    {
      if (!m_interactionModes.Contains (interactionMode))
      {
        m_interactionModes.Add (interactionMode);

        // Update the interaction mode panel.
        if (m_InteractionModePanel != null)
        {
          m_InteractionModePanel.SetInteractionModes(m_interactionModes);
        }
      }
    }

    /// <summary>
    /// The default mode goes in the "General" toolbar group, and the latest call replaces any
    /// earlier default.
    /// </summary>
    public void RegisterDefault (IInteractionMode defaultInteractionMode, IToolStrip strip)
    {
      Register (defaultInteractionMode, "General", strip);
      m_defaultInteractionMode = defaultInteractionMode;
    }

    public void RegisterGameInteractionMode (IInteractionMode gameInteractionMode, IToolStrip strip)
    {
      Register (gameInteractionMode, "Game", strip);
      m_gameInteractionMode = gameInteractionMode;
    }

    public IInteractionMode GetDefaultInteractionMode ()
    {
      return m_defaultInteractionMode;
    }

    /// <summary>
    /// Matches the exact runtime type, so subclasses do not match, and only the first registered
    /// mode of that type is activated.
    /// </summary>
    public void Activate (Type type)
    {
      IInteractionMode interactionMode = null;
      List<IInteractionMode>.Enumerator enumer = m_interactionModes.GetEnumerator ();
      while (enumer.MoveNext ()) 
      {
        interactionMode = enumer.Current;
        if (interactionMode.GetType () == type)
        {
          Activate (interactionMode);
          break;
        }
      }
    }

    /// <summary>
    /// The switch only happens if the old mode agrees to deactivate and the new one activates. If
    /// the new mode refuses, the old one stays inactive but is still recorded as current. A null
    /// mode, such as a previous mode that was never set, only deactivates the current one.
    /// </summary>
    public void Activate (IInteractionMode interactionMode)
    {
      // Activate the new interaction mode if it is not already activated.
      if (interactionMode != m_interactionMode)
      {
        // Deactivate the current interaction mode.
        if ((m_interactionMode == null) || (m_interactionMode.Deactivate() == true))
        {
          if ((interactionMode == null) || interactionMode.Activate ())
          {
            // Previous is only updated on a successful switch, so ActivatePreviousInteractionMode
            // can swap between two modes.
            m_previousInteractionMode = m_interactionMode;
            m_interactionMode = interactionMode;
          }
        }
      }
    }

    public void Activate (string interactionMode)
    {
      // Iterate over all interaction modes.
      IInteractionMode currentInteractionMode = null;
      List<IInteractionMode>.Enumerator enumer = m_interactionModes.GetEnumerator();
      while (enumer.MoveNext())
      {
        currentInteractionMode = enumer.Current;
        // The comparison is ordinal and case-sensitive, and the first mode with a matching name
        // wins.
        if (currentInteractionMode.Name.CompareTo(interactionMode) == 0)
        {
          Activate(currentInteractionMode);
          break;
        }
      }
    }

    public void ActivateDefaultInteractionMode ()
    {
      // Activate the default interaction mode.
      Activate (m_defaultInteractionMode);
    }
    
    public void ActivateGameInteractionMode ()
    {
      // Activate the game interaction mode.
      Activate (m_gameInteractionMode);
    }

    public void ActivatePreviousInteractionMode ()
    {
      Activate (m_previousInteractionMode);
    }

    public void Unregister (ICollection<IInteractionMode> interactionModes)
    {
      IEnumerator <IInteractionMode> enumer = interactionModes.GetEnumerator ();
      IInteractionMode interactionMode = null;
      while (enumer.MoveNext()) 
      {
        interactionMode = enumer.Current;
        Unregister (interactionMode);
      }
    }

    /// <summary>
    /// Moves away from the active mode before removing it, so the service never keeps a current
    /// mode that is no longer registered.
    /// </summary>
    public void Unregister (IInteractionMode interactionMode)
    { 
      ToolBarService toolbarService = null;

      // Check whether the given interaction mode is registered.
      if (m_interactionModes.Contains (interactionMode))
      {
        // Ensure that we are deactivated and remove the interaction mode from the list.
        if (interactionMode == m_interactionMode)
        {
          // Make sure this is not the default interaction mode.
          if (m_defaultInteractionMode != m_interactionMode)
          {
            // If the default mode refuses to activate, m_interactionMode stays on the mode being
            // removed.
            ActivateDefaultInteractionMode();
          }
          else
          {
            m_interactionMode = null;
          }
        }

        m_interactionModes.Remove(interactionMode);
        if (m_previousInteractionMode == interactionMode)
        {
          m_previousInteractionMode = null;
        }

        if ((ToolFramework.Instance != null) && (ToolFramework.Instance.ServiceManagerInstance != null))
          toolbarService = (ToolBarService) (ToolFramework.Instance.ServiceManagerInstance.GetService(typeof (ToolBarService)));
        else
          toolbarService = null;

        ToolBarService toolStrip = toolbarService;
        toolStrip.RemoveItem (interactionMode.Button);

        // Update the interaction mode panel.
        if (m_InteractionModePanel != null)
        {
          m_InteractionModePanel.SetInteractionModes(m_interactionModes);
        }
      }
    }
    
    public virtual bool MouseUp(object sender, System.Windows.Forms.MouseEventArgs eventArgs)
    {
      // Check for a valid interaction mode.
      if (m_interactionMode != null)
      {
        // A mode with a Sender only takes events from controls of the same runtime type. A null
        // Sender takes events from every source.
        if ((m_interactionMode.Sender == null) || (m_interactionMode.Sender.GetType() == sender.GetType()))
        {
          m_interactionMode.MouseUp(sender, eventArgs);
        }
      }

      // It is possible that the interaction mode changed during the last update.
      return false;
    }
    
    public virtual void MouseDrag(object sender, System.Windows.Forms.DragEventArgs eventArgs)
    {
      // Check for a valid interaction mode.
      if (m_interactionMode != null)
      {
        if ((m_interactionMode.Sender == null) || (m_interactionMode.Sender.GetType() == sender.GetType()))
        {
          m_interactionMode.MouseDrag(sender, eventArgs);
        }
      }
    }
    
    public virtual bool MouseMove(object sender, System.Windows.Forms.MouseEventArgs eventArgs)
    {
      // Check for a valid interaction mode.
      if (m_interactionMode != null)
      {
        if ((m_interactionMode.Sender == null) || (m_interactionMode.Sender.GetType() == sender.GetType()))
        { 
          m_interactionMode.MouseMove(sender, eventArgs);
        }
      }

      // It is possible that the interaction mode changed during the last update.
      return false;
    }
    
    public virtual bool MouseDown(object sender, System.Windows.Forms.MouseEventArgs eventArgs)
    {
      // Check for a valid interaction mode.
      if (m_interactionMode != null)
      {
        if ((m_interactionMode.Sender == null) || (m_interactionMode.Sender.GetType() == sender.GetType()))
        {
          m_interactionMode.MouseDown(sender, eventArgs);
        }
      }

      // It is possible that the interaction mode changed during the last update.
      return false;
    }
    
    public virtual void MouseWheel(object sender, System.Windows.Forms.MouseEventArgs eventArgs)
    {
      // Check for a valid interaction mode.
      if (m_interactionMode != null)
      {
        if ((m_interactionMode.Sender == null) || (m_interactionMode.Sender.GetType() == sender.GetType()))
        {
          m_interactionMode.MouseWheel(sender, eventArgs);
        }
      }
    }
    
    public virtual void DragDrop(object sender, System.Windows.Forms.DragEventArgs eventArgs)
    {
      // Check for a valid interaction mode.
      if (m_interactionMode != null)
      {
        if ((m_interactionMode.Sender == null) || (m_interactionMode.Sender.GetType() == sender.GetType()))
        {
          m_interactionMode.DragDrop(sender, eventArgs);      
        }
      }
    }
     
    public virtual void KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      // Don't allow to switch interaction modes whilst in game interaction mode.
      if (m_interactionMode != m_gameInteractionMode)
      {
        if (e.KeyCode == ToolFramework.Instance.CurrentControlScheme.SelectInteractionMode)
        {
          Activate (typeof (SelectInteractionMode));
        }
        else if (e.KeyCode == ToolFramework.Instance.CurrentControlScheme.TranslateInteractionMode)
        {
          Activate (typeof (TranslateInteractionMode));
        }
        else if (e.KeyCode == ToolFramework.Instance.CurrentControlScheme.RotateInteractionMode)
        {
          Activate (typeof (RotateInteractionMode));
        }
        else if (e.KeyCode == ToolFramework.Instance.CurrentControlScheme.CreateInteractionMode)
        {
          Activate (typeof (CreateInteractionMode));
        }
        else if (e.KeyCode == ToolFramework.Instance.CurrentControlScheme.JumpToObject)
        {
          if (SelectionManager.Instance.HasSelectedObject)
          {
            // Only the first selected object is focused, and only if it is an Entity.
            Entity entity = SelectionManager.Instance.CurrentSelection[0] as Entity;
            if (entity != null)
            {
              entity.Focus();
            }
          }
        }
      }

      // Check for a valid interaction mode to send the event to.
      if (m_interactionMode != null)
      {
        if ((m_interactionMode.Sender == null) || (m_interactionMode.Sender.GetType() == sender.GetType()))
        {
          m_interactionMode.KeyDown(sender, e);
        }
      }
    }
    
    public virtual void KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      // Check for a valid interaction mode to send the event to.
      if (m_interactionMode != null)
      {
        if ((m_interactionMode.Sender == null) || (m_interactionMode.Sender.GetType() == sender.GetType()))
        {
          m_interactionMode.KeyUp(sender, e);
        }
      }
    }
    
    public virtual void KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      // Check for a valid interaction mode to send the event to.
      if (m_interactionMode != null)
      {
        if ((m_interactionMode.Sender == null) || (m_interactionMode.Sender.GetType() == sender.GetType()))
        {
          m_interactionMode.KeyPress(sender, e);
        }
      }
    }
    
    public virtual void DoubleClick(object sender, System.Windows.Forms.MouseEventArgs eventArgs)
    {
      // Check for a valid interaction mode to send the event to.
      if (m_interactionMode != null)
      {
        if ((m_interactionMode.Sender == null) || (m_interactionMode.Sender.GetType() == sender.GetType()))
        {
          m_interactionMode.DoubleClick(sender, eventArgs);
        }
      }
    }
    
    /// <summary>
    /// keys points to the 256-byte virtual key state buffer that Update fills.
    /// </summary>
    unsafe public void ProcessKeys (object sender, byte* keys, float deltaTime)
    {
      // Check for a valid interaction mode to send the event to.
      if (m_interactionMode != null)
      {
        if ((m_interactionMode.Sender == null) || (m_interactionMode.Sender.GetType() == sender.GetType()))
        {
          m_interactionMode.ProcessKeys(keys, deltaTime);
        }
      }
    }

    private void CreateOptionPanelButton ()
    {
      // Create the toolbar item for the interaction options panel.
      EditorFramework.MVVM.ViewModels.ToolButtonViewModel panelButton = new EditorFramework.MVVM.ViewModels.ToolButtonViewModel();

      ResourceManager resourceManager = null;
      ToolBarService toolBarService = null;
      PanelService panelService = null;
      
      // Get the current assembly.
      Assembly currentAssembly = Assembly.GetExecutingAssembly();
      // The icon is loaded from the "AlnoTix.Icons" resource embedded in this assembly.
      resourceManager = new ResourceManager("AlnoTix.Icons", currentAssembly);
      panelButton.SetImageSource((Bitmap) resourceManager.GetObject("Properties"));
      panelButton.Command = new BelraLor.Commands.DelegateCommand(new Action<object>(o => CreateOptionPanel(o, System.EventArgs.Empty)));
      
      // Add a tooltip to quickly identify it.
      panelButton.ToolTipText = "Show all interaction options";

      // Add the button at the end.
      if ((ToolFramework.Instance != null) && (ToolFramework.Instance.ServiceManagerInstance!=null))
        toolBarService = (ToolBarService) (ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ToolBarService)));
      else
        toolBarService = null;
      toolBarService.AddItem(panelButton, "General");

      if ((ToolFramework.Instance != null) && (ToolFramework.Instance.ServiceManagerInstance!=null))
        panelService = (PanelService) (ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService)));
      else
        panelService = null;

      if (panelService != null)
      {
        // Create the panel.
        m_InteractionModePanel = new InteractionModeOptionsPanel();
        // HideOnClose keeps the same panel instance alive, so closing it does not throw away the
        // reference this service holds.
        m_InteractionModePanel.HideOnClose = true;
        panelService.AddPanel(m_InteractionModePanel, EDockState.DockRight);
        panelService.Hide(m_InteractionModePanel);

        // Update the interaction mode panel.
        m_InteractionModePanel.SetInteractionModes(m_interactionModes);
      }    
    }

    private void CreateOptionPanel(object sender, System.EventArgs e)
    {
      // Show the panel with all interaction options.
      InteractionModeOptionsPanel interactionModePanel = null;
      PanelService panelService = null;

      if ((ToolFramework.Instance != null) && (ToolFramework.Instance.ServiceManagerInstance!=null))
        panelService = (PanelService) (ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService)));
      else
        panelService = null;

      if (panelService != null)
      { 
        interactionModePanel = panelService.GetPanel<InteractionModeOptionsPanel>();
        if (interactionModePanel != null)
        {
          // Shows the panel, docked on the right where it was added, each time the button is
          // clicked.
          panelService.Show(interactionModePanel);
          panelService.Activate(interactionModePanel);

          // Update the interaction mode panel.
          m_InteractionModePanel.SetInteractionModes(m_interactionModes);
        }   
      }    
    }

    /// <summary>
    /// Shows the options panel with the given mode's options selected, as a right click on the
    /// mode's button asks.
    /// </summary>
    public void ShowOptions (IInteractionMode interactionMode)
    {
      CreateOptionPanel(interactionMode, System.EventArgs.Empty);
      if (m_InteractionModePanel != null)
      {
        m_InteractionModePanel.SelectInteractionMode(interactionMode);
      }
    }

    /// <summary>
    /// Only the disposing path frees the key buffer, and no finalizer is declared.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing == true)
      {
        // Run destructor code.
        this.ReleaseKeys();
      }
    }

    public void Dispose()
    {
      // Run destructor code.
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
