namespace DortaLor
{
    // Native glue of the animation text keys (AnimationTextKeyHelpers): reading and writing a
    // key's type and its properties block.
    internal unsafe partial class Module1
    {
        /// <summary>
        /// Sets the key's type (with a new, empty properties block).
        /// </summary>
        internal static void TextKey_SetType(ls.TextKeyEvent* key, ls.TextKeyType type)
        {
            key->SetType(type);
        }

        /// <summary>
        /// The key's type.
        /// </summary>
        internal static ls.TextKeyType TextKey_GetType(ls.TextKeyEvent* key)
        {
            return key->mType;
        }

        /// <summary>
        /// The key's properties block, laid out by its type.
        /// </summary>
        internal static void* TextKey_GetProperties(ls.TextKeyEvent* key)
        {
            return key->mProperties;
        }

        /// <summary>
        /// The text of a native string.
        /// </summary>
        internal static sbyte* String_CStr(ls.STDString* value)
        {
            return value->c_str();
        }

        /// <summary>
        /// The text of a fixed (pooled) string; empty when unset.
        /// </summary>
        internal static sbyte* String_CStrOrEmpty(ls.FixedString* value)
        {
            if (value->mData == null)
                value->Set(string.Empty);
            return value->mData;
        }

        /// <summary>
        /// Whether the effect follows the bone (non-zero = yes).
        /// </summary>
        internal static byte TextKeyEffect_GetHardAttach(ls.TextKeyEffectTypeProperties* properties)
        {
            return properties->HardAttach;
        }
    }
}
