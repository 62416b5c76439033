/*
 * Maps a shader type to a short code string that pairs a mesh variant (static, skinned or static
 * instanced) with a render pass (forward, deferred, shadow or depth); the integer overload casts
 * its argument and defers to the enum overload.
 */
namespace MaterialGenerator
{
    public class MaterialShaderPathNames
    {
        /// <summary>
        /// The cast does no range check, so an integer matching no listed member still reaches the
        /// switch and takes the default branch.
        /// </summary>
        public static string Get(int i) { return Get((EShaderType)i); }
        public static string Get(EShaderType i) {
            switch (i)
            {
                case EShaderType.eShaderType_StaticForward:
                    return "ST_FOR";
                case EShaderType.eShaderType_SkinnedForward:
                    return "SK_FOR";
                case EShaderType.eShaderType_StaticInstancedForward:
                    return "STI_FOR";
                case EShaderType.eShaderType_StaticDeferred:
                    return "ST_DEF";
                case EShaderType.eShaderType_SkinnedDeferred:
                    return "SK_DEF";
                case EShaderType.eShaderType_StaticInstancedDeferred:
                    return "STI_DEF";
                case EShaderType.eShaderType_StaticShadow:
                    return "ST_SHA";
                case EShaderType.eShaderType_SkinnedShadow:
                    return "SK_SHA";
                case EShaderType.eShaderType_StaticInstancedShadow:
                    return "STI_SHA";
                case EShaderType.eShaderType_StaticDepth:
                    return "ST_DEP";
                case EShaderType.eShaderType_SkinnedDepth:
                    return "SK_DEP";
                case EShaderType.eShaderType_StaticInstancedDepth:
                    return "STI_DEP";
                // Unlisted types produce an empty string instead of an exception.
                default:
                    return "";
            }
        }
    }
}
