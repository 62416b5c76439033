/*
 * Gives every interaction mode a shared base: the object whose events it wants, an icon, a toolbar
 * button and an active flag. The input hooks are empty virtual methods, so a subclass overrides
 * only the events it needs. Activate and Deactivate keep the button's checked state and the active
 * flag in step. The interaction mode service switches modes based on their return values. It
 * forwards an event only when Sender is null or has the same runtime type as the event's sender.
 */
using System.Drawing;

namespace AlnoTix
{
  public abstract class BaseInteractionMode: IInteractionMode, System.IDisposable
  {
    /// <summary>
    /// The service compares the runtime type of this object with each event's sender, not the
    /// instance itself, and null means events from any sender are accepted.
    /// </summary>
    protected object m_senderToListenTo;
    protected System.Drawing.Image m_Icon;
    protected InteractionModeButton m_Button;
    protected bool m_Active;

    public BaseInteractionMode (object senderToListenTo)
    {
      m_senderToListenTo = senderToListenTo;
      m_Icon = null;
      m_Button = null;
      m_Active = false;

      // The button is made once here, after the fields are set, so Activate and Deactivate can set
      // Checked without first creating it.
      m_Button = new InteractionModeButton (this);
    }

    public virtual bool IsActive
    {
      get
      {
        return m_Active;
      }
    }

    public virtual object Sender
    {
      get
      {
        return m_senderToListenTo;
      }
    }

    public virtual System.Drawing.Image Icon
    {
      get
      {
        return m_Icon;
      }
      set
      {
        m_Icon = value;
      }
    }

    /// <summary>
    /// The framework's current camera, control scheme and pickers, shared by all modes.
    /// </summary>
    public static Camera Camera
    {
      // These read ToolFramework.Instance on every access rather than caching, so a mode always
      // sees whichever camera or control scheme is current at the time.
      get { return ToolFramework.Instance.CurrentCamera; }
    }

    public static IControlScheme ControlScheme
    {
      get { return ToolFramework.Instance.CurrentControlScheme; }
    }

    public static IRayCaster RayCaster
    {
      get { return ToolFramework.Instance.RayCaster; }
    }

    public static IRayCaster GizmoRayCaster
    {
      get { return ToolFramework.Instance.GizmoRayCaster; }
    }

    public static IBoxPicker BoxPicker
    {
      get { return ToolFramework.Instance.BoxPicker; }
    }

    public static IGroupGetter GroupGetter
    {
      get { return ToolFramework.Instance.GroupGetter; }
    }

    public abstract string Name
    {
      get;
    }

    public virtual string ToolTip
    {
      get
      {
        return "No tooltip specified!";
      }
    }

    public virtual object Options
    {
      get
      {
        return null;
      }
    }

    public virtual InteractionModeButton Button
    {
      get
      {
        return m_Button;
      }
      set
      {  
        m_Button = value;
      }
    }

    public virtual void MouseDown(object sender, System.Windows.Forms.MouseEventArgs eventArgs)
    {
    }

    public virtual void MouseMove(object sender, System.Windows.Forms.MouseEventArgs eventArgs)
    {
    }

    public virtual void MouseDrag(object sender, System.Windows.Forms.DragEventArgs eventArgs)
    {
    }

    public virtual void DragDrop(object sender, System.Windows.Forms.DragEventArgs eventArgs)
    {
    }

    public virtual void DragEnter(object sender, System.Windows.Forms.DragEventArgs eventArgs)
    {
    }

    public virtual void DragLeave(object sender, System.EventArgs eventArgs)
    {
    }

    /// <summary>
    /// Modes that hold engine objects release them here.
    /// </summary>
    public virtual void Dispose()
    {
    }

    public virtual void MouseWheel(object sender, System.Windows.Forms.MouseEventArgs eventArgs)
    {
    }

    public virtual void MouseUp(object sender, System.Windows.Forms.MouseEventArgs eventArgs)
    {
    }

    public virtual void DoubleClick(object sender, System.Windows.Forms.MouseEventArgs eventArgs)
    {
    }

    public virtual void KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
    }

    public virtual void KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
    }
    
    /// <summary>
    /// The service passes the 256-byte buffer it fills with GetKeyboardState, and calls this only
    /// while an application form has focus and that read succeeded.
    /// </summary>
    unsafe public virtual void ProcessKeys(byte* keys, float deltaTime)
    {
    }

    public virtual void Update(double currentTime, float deltaTime)
    {
    }

    public virtual void KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
    {
    }

    /// <summary>
    /// Returning false makes the service keep its current mode, even though it has already
    /// deactivated that mode.
    /// </summary>
    public virtual bool Activate ()
    { 
      m_Button.Checked = true;
      m_Active = true;
      return true;
    }

    /// <summary>
    /// Returning false stops the service from switching, and the current mode stays active.
    /// </summary>
    public virtual bool Deactivate ()
    { 
      m_Button.Checked = false;
      m_Active = false;
      return true;
    }
      
    public virtual bool RequestActivated ()
    {
      return false;
    }
  }
}
