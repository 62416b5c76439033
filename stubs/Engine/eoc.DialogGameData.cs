/*
 * Keeps each dialog node's game data in unmanaged blocks, in a side table keyed by the node's
 * address. Get makes a zeroed block with m_CameraTarget set to -1 on first use, and Copy copies
 * only when the source already has a block. Write and Read share one layout: a presence flag, then
 * the nine strings in the order Texts lists them, then the five number fields, so reordering Texts
 * changes the saved format.
 */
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

        /// <summary>Gives dst a copy of src's game data (none when src has none).</summary>
        public static void Copy(LSDialogs.DialogNode* src, LSDialogs.DialogNode* dst)
        {
            if (s_Data.ContainsKey((System.IntPtr)src))
                *Get(dst) = *Get(src);
        }

        /// <summary>Writes the node's game data, saved with the node (a flag, then the fields).</summary>
        public static void Write(System.IO.BinaryWriter writer, LSDialogs.DialogNode* node)
        {
            bool has = s_Data.ContainsKey((System.IntPtr)node);
            writer.Write(has);
            if (!has)
                return;
            DialogGameData* data = Get(node);
            foreach (ls.FixedString* text in Texts(data))
                writer.Write(Get(text));
            writer.Write(data->m_Emotion);
            writer.Write(data->m_ExtraWaitTime);
            writer.Write(data->m_CameraTarget);
            writer.Write(data->m_OriginTheme);
            writer.Write(data->m_Origin);
            writer.Write(data->m_AddInstrument);
        }

        public static void Read(System.IO.BinaryReader reader, LSDialogs.DialogNode* node)
        {
            if (reader.BaseStream.Position >= reader.BaseStream.Length || !reader.ReadBoolean())
                return;
            DialogGameData* data = Get(node);
            foreach (ls.FixedString* text in Texts(data))
                Set(text, reader.ReadString());
            data->m_Emotion = reader.ReadInt32();
            data->m_ExtraWaitTime = reader.ReadSingle();
            data->m_CameraTarget = reader.ReadInt32();
            data->m_OriginTheme = reader.ReadInt32();
            data->m_Origin = reader.ReadInt32();
            data->m_AddInstrument = reader.ReadByte();
        }

        private static ls.FixedString*[] Texts(DialogGameData* data)
        {
            return new ls.FixedString*[] { &data->m_SoundEvent, &data->m_CustomMovie, &data->m_AIPersonas, &data->m_LookAts, &data->m_Animations,
                &data->m_Instrument0, &data->m_Instrument1, &data->m_Instrument2, &data->m_Instrument3 };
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
