// Stand-in for the engine's scene view mode (ls::SceneViewMode): how the scene is drawn. The
// editor's parts name the modes in three spellings, which stand for the same modes.
namespace ls
{
    public struct SceneViewMode
    {
        public EViewMode mViewMode;

        public enum EViewMode
        {
            Default,
            Wireframe,
            TextureDensity,
            TextureDensityNoAlpha,
            ShaderComplexity,
            ShaderComplexityNoAlpha,

            EVM_DEFAULT = Default,
            EVM_WIREFRAME = Wireframe,
            EVM_TEXTURE_DENSITY = TextureDensity,
            EVM_TEXTURE_DENSITY_ALPHA = TextureDensityNoAlpha,
            EVM_SHADER_COMPLEXITY = ShaderComplexity,
            EVM_SHADER_COMPLEXITY_ALPHA = ShaderComplexityNoAlpha,

            eViewMode_Default = Default,
            eViewMode_Wireframe = Wireframe,
            eViewMode_TextureDensity = TextureDensity,
            eViewMode_TextureDensityNoAlpha = TextureDensityNoAlpha,
            eViewMode_ShaderComplexity = ShaderComplexity,
            eViewMode_ShaderComplexityNoAlpha = ShaderComplexityNoAlpha,
        }

        public void SetViewMode(EViewMode mode)
        {
            mViewMode = mode;
        }

        public EViewMode GetViewMode()
        {
            return mViewMode;
        }
    }
}
