namespace DortaLor
{
    /// <summary>
    /// How the animation editor plays one animation into another.
    /// </summary>
    public enum ETransitionType
    {
        Undefined,
        Default,
        Cross,
        Synched,
        Chain,
    }

    /// <summary>
    /// The blend curve of a transition.
    /// </summary>
    public enum ETransitionCurve
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
    }

    /// <summary>
    /// When the preview uses the transitions of the visual.
    /// </summary>
    public enum ETransitionTypeUsage
    {
        ON_SPAWN,
        ALWAYS,
    }

    /// <summary>
    /// What the animation preview plays: anything, a transition, or the track list.
    /// </summary>
    public enum EPlayerType
    {
        DONT_CARE,
        TRANSITION,
        EPlayerType_TrackList,
    }

    /// <summary>
    /// How the animation preview draws the visual.
    /// </summary>
    public enum EAnimationPreviewMode
    {
        Default,
        Wireframe,
    }

    /// <summary>
    /// The hand an attached item hangs from.
    /// </summary>
    public enum MHandIndex
    {
        Mainhand,
        Offhand,
    }

    /// <summary>
    /// How the resource preview draws.
    /// </summary>
    public enum EPreviewMode
    {
        EPM_DEFAULT,
        EPM_WIREFRAME,
        EPM_TEXTURE_DENSITY,
        EPM_TEXTURE_DENSITY_NO_ALPHA,
    }

    /// <summary>
    /// Whether an object visitor reads or writes.
    /// </summary>
    public enum EIOType
    {
        eIOType_Read,
        eIOType_Write,

        Read = eIOType_Read,
        Write = eIOType_Write,
        READ = eIOType_Read,
        IO_WRITE = eIOType_Write,
    }

    /// <summary>
    /// The render channel a game object is drawn in, as the property grid shows it.
    /// </summary>
    public enum ERenderChannel
    {
        Default,
        Background,
        NearBackground,
        Foreground,
        NearForeground,
    }

    /// <summary>
    /// The alpha channel a game object template stores for its render channel.
    /// </summary>
    public enum EAlphaChannel
    {
        EAC_DEFAULT,
        EAC_BACKGROUND,
        EAC_NEARBACKGROUND,
        EAC_FOREGROUND,
        EAC_NEARFOREGROUND,
    }

    /// <summary>
    /// The steps of the visual set editor's visual and colour pickers.
    /// </summary>
    public enum EVisualSetOperation
    {
        Clear,
        Prev,
        Next,
        Random,
    }

    /// <summary>
    /// The templates a property can be edited in.
    /// </summary>
    public enum EContext
    {
        Context_LocalTemplate,
        Context_RootTemplate,
        AGameContext,
        AToolContext,
        D3D,
    }

    /// <summary>
    /// Marks the template context a property is edited in.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public class EditableContextAttribute : System.Attribute
    {
        private readonly EContext m_Context;

        public EditableContextAttribute(EContext context)
        {
            m_Context = context;
        }

        public EContext Context
        {
            get { return m_Context; }
        }
    }

    public delegate void CustomVisualChangeEventHandler();

    public delegate void InstanceGroupCheckoutTaskCompletedHandler(object sender, System.Collections.Generic.List<System.Guid> groupFileIDs);

    public delegate void InstanceBatchCheckoutTaskCompletedHandler(object sender, InstanceBatchIndices gridIndices, System.Collections.Generic.List<System.Guid> groupFileIDs);

    /// <summary>
    /// Names the animation set types and the animations a subset of a type holds.
    /// </summary>
    public interface IAnimationSetResolver
    {
        System.Collections.Generic.IEnumerable<string> GetAnimationSetTypes();
        System.Collections.Generic.IEnumerable<AnimationDescription> GetAnimationSubSetAnimations(string animationSetType, string subSetName, int subSetId);
    }
}
