namespace EoCPlugin
{
    /// <summary>The music instruments a dialog node can give a sound (the game's four).</summary>
    public enum EMusicInstrument
    {
        Instrument0,
        Instrument1,
        Instrument2,
        Instrument3
    }

    /// <summary>The origin theme a node's music follows.</summary>
    public enum EMusicOriginTheme
    {
        None
    }

    /// <summary>The origin whose music a node plays.</summary>
    public enum EMusicOrigin
    {
        Any
    }

    /// <summary>When a music volume event fires: as the character enters or leaves the volume.</summary>
    public enum EMusicEventTrigger
    {
        OnEnter,
        OnExit
    }

    internal partial class MusicInstrumentManager
    {
        public static EMusicInstrument GetManagedEnum(eoc.EMusicInstrument instrument)
        {
            return (EMusicInstrument)(int)instrument;
        }

        public static eoc.EMusicInstrument GetNativeEnum(EMusicInstrument instrument)
        {
            return (eoc.EMusicInstrument)(int)instrument;
        }
    }
}
