using System.Collections.Generic;
using System.Runtime.InteropServices;

// Stand-in for the game data the game keeps on each dialog node (eoc::DialogGameData): plain
// fields, one block per node, made on first use and kept beside the node.
namespace eoc
{
    public enum EMusicInstrument
    {
        Instrument0,
        Instrument1,
        Instrument2,
        Instrument3
    }

    public unsafe struct DialogGameData
    {
        private static readonly Dictionary<System.IntPtr, System.IntPtr> s_Data = new Dictionary<System.IntPtr, System.IntPtr>();

        public ls.FixedString m_SoundEvent;
        public ls.FixedString m_CustomMovie;
        public ls.FixedString m_AIPersonas;
        public ls.FixedString m_LookAts;
        public ls.FixedString m_Animations;
        public ls.FixedString m_Instrument0;
        public ls.FixedString m_Instrument1;
        public ls.FixedString m_Instrument2;
        public ls.FixedString m_Instrument3;
        public int m_Emotion;
        public float m_ExtraWaitTime;
        public int m_CameraTarget;
        public int m_OriginTheme;
        public int m_Origin;
        public byte m_AddInstrument;

        public static DialogGameData* Get(LSDialogs.DialogNode* node)
        {
            if (node == null)
                return null;
            System.IntPtr data;
            if (!s_Data.TryGetValue((System.IntPtr)node, out data))
            {
                data = Marshal.AllocHGlobal(sizeof(DialogGameData));
                byte* bytes = (byte*)data;
                for (int i = 0; i < sizeof(DialogGameData); ++i)
                    bytes[i] = 0;
                ((DialogGameData*)data)->m_CameraTarget = -1;
                s_Data[(System.IntPtr)node] = data;
            }
            return (DialogGameData*)data;
        }

        public static ls.FixedString* GetInstrumentSound(DialogGameData* data, EMusicInstrument instrument)
        {
            switch (instrument)
            {
                case EMusicInstrument.Instrument1: return &data->m_Instrument1;
                case EMusicInstrument.Instrument2: return &data->m_Instrument2;
                case EMusicInstrument.Instrument3: return &data->m_Instrument3;
                default: return &data->m_Instrument0;
            }
        }

        public static void Set(ls.FixedString* value, string text)
        {
            value->mData = (sbyte*)Marshal.StringToHGlobalAnsi(text ?? "");
        }

        public static string Get(ls.FixedString* value)
        {
            return value->mData != null ? new string(value->mData) : "";
        }
    }
}
