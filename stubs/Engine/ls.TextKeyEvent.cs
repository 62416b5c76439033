using System.Runtime.InteropServices;

// Stand-in for the engine type ls::TextKeyEvent: an animation text key of a type, with the block of
// its type's properties (TextKeySoundTypeProperties, ...; none for the default type).
namespace ls
{
    public unsafe struct TextKeyEvent
    {
        public TextKeyType mType;
        public void* mProperties;

        /// <summary>
        /// Sets the key's type and gives it a new, empty properties block of that type.
        /// </summary>
        public void SetType(TextKeyType type)
        {
            if (mProperties != null)
                Marshal.FreeHGlobal((System.IntPtr)mProperties);
            mType = type;
            int size = 0;
            switch (type)
            {
                case TextKeyType.TEXTKEYTYPE_SOUND: size = sizeof(TextKeySoundTypeProperties); break;
                case TextKeyType.TEXTKEYTYPE_EFFECT: size = sizeof(TextKeyEffectTypeProperties); break;
                case TextKeyType.TEXTKEYTYPE_FOOTSTEP: size = sizeof(TextKeyFootStepTypeProperties); break;
            }
            mProperties = null;
            if (size > 0)
            {
                byte* block = (byte*)Marshal.AllocHGlobal(size);
                for (int i = 0; i < size; i++)
                    block[i] = 0;
                mProperties = block;
            }
        }
    }
}
